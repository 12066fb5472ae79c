/*
 * Splash form shown before the main window: it fades in, then out, then closes itself, which
 * returns control to Main.
 */
using System;
using System.Drawing;
using Logger;
using System.Windows.Forms;
using SysFramework.Tools;
using System.ComponentModel;

namespace EDB_Recovery_6._2
{
	public class Splash : Form
	{
		internal string CLASS_NAME = "Splash Class";

		private Timer m_objTimer = new Timer();

		private bool fadeIn = true;

		private bool fadeOut = false;

		private IContainer components = null;

		private Label label1;

		public static ExceptionLogger m_objLogFile = new ExceptionLogger("");

		public Splash()
		{
			FormBorderStyle = FormBorderStyle.None;
			// Starting at half opacity, each 60 ms tick adds 0.02. Reaching 1.0 takes about 25
			// ticks (about 1.5 s), and fading back to 0 takes about 50 more (about 3 s).
			base.Opacity = 0.5;
			m_objLogFile.LogDebug("before initialize");
			InitializeComponent();
			label1.AutoSize = true;
			label1.BackColor = Color.Transparent;
			label1.ForeColor = SystemColors.Menu;
			label1.Location = new Point(55, 159);
			label1.Name = "label1";
			label1.Size = new Size(207, 13);
			label1.TabIndex = 0;
			label1.Text = "© Copyright " + DateTime.Now.Year.ToString() + " PrinoVex Software Pvt. Ltd.";
			SetAndStartTimer();
		}

		private void SetAndStartTimer()
		{
			try
			{
				m_objTimer.Interval = 60;
				// The Windows Forms timer raises Tick on the UI thread, so t_Tick may change
				// Opacity and close the form directly.
				m_objTimer.Tick += t_Tick;
				m_objTimer.Start();
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "SetAndStartTimer", ex);
			}
		}

		private void t_Tick(object sender, EventArgs e)
		{
			string strMethodName = "t_Tick";
			try
			{
				if (fadeIn)
				{
					if (base.Opacity < 1.0)
					{
						base.Opacity += 0.02;
					}
					else
					{
						fadeIn = false;
						fadeOut = true;
					}
				}
				else if (fadeOut)
				{
					if (base.Opacity > 0.0)
					{
						base.Opacity -= 0.02;
					}
					else
					{
						fadeOut = false;
					}
				}
				// Both flags are cleared only after the fade-out ends. Stopping the timer before
				// Close keeps further ticks from reaching a closed form.
				if (!fadeIn && !fadeOut)
				{
					m_objTimer.Stop();
					Close();
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, strMethodName, ex);
			}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Splash));
			label1 = new System.Windows.Forms.Label();
			base.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(42, 157);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(35, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "label1";
			base.BackgroundImage = (System.Drawing.Image)resources.GetObject("$this.BackgroundImage");
			base.ClientSize = new System.Drawing.Size(347, 179);
			base.Controls.Add(this.label1);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			base.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			base.Name = "Splash";
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
