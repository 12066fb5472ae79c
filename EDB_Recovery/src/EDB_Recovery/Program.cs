/*
 * Starts the converter: it checks the license arguments, refuses to run beside another copy, then
 * shows the splash form and the main form one after the other. Main expects two arguments, a
 * license type (DEMO or FULL) and a code (100 or 101). When the config holds a Product Id, the
 * first argument is first replaced by what ValidateParameters.ValidateJwtToken returns. Settings
 * come from the exe's appSettings section: GetSettingValue encrypts it on disk with DPAPI (except
 * under Mono) and then unprotects it in memory to read it. Failures in Main are logged through the
 * shared ExceptionLogger instead of being shown.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Logger;
using SysFramework.Tools;
using SYSLocalLibrary;
using SysStartUpHelper;
using EDB_Recovery_6._2;
using SysFrame.Tools.OutlookComponent;

namespace EDB_Recovery
{
	internal static class Program
	{
		/// <summary>
		/// Shared by Main, the two global exception handlers and CheckIfAppRunning, so every
		/// startup failure goes to the same log.
		/// </summary>
		private static ExceptionLogger m_LogObj = new ExceptionLogger("");

		/// <summary>
		/// WinForms needs a single-threaded apartment on the UI thread for COM-based features such
		/// as dialogs and the clipboard.
		/// </summary>
		[STAThread]
		private static void Main(string[] args)
		{
			try
			{
				// Both handlers are attached before any form exists, so exceptions thrown while
				// the splash or main form runs are logged too.
				AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
				Application.ThreadException += Application_ThreadException;
				// GetSettingValue runs twice here. The first call also protects appSettings on
				// disk, so the second finds it already protected and saves nothing.
				if (!string.IsNullOrEmpty(GetSettingValue("Product Id")))
				{
					args[0] = ValidateParameters.ValidateJwtToken(args[0], GetSettingValue("Product Id"));
				}
				// Any other argument count skips all license checks and hands off to Startup.exe
				// in the else branch below.
				if (args.Length == 2)
				{
					string text = args[0];
					string text2 = args[1];
					// This runs before the license checks, so a second copy is refused even with
					// valid arguments.
					if (CheckIfAppRunning())
					{
						SysUtil.ShowAlert("PrinoVex EDB Converter", GetMessage("application is already running"), Choice.OK, IconType.Stop);
						return;
					}
					// The type is compared case-insensitively, so "demo" and "Demo" also count.
					// The code must still match "100" or "101" exactly.
					if (text.ToUpper() == "DEMO")
					{
						Common.IsDemoVersion = true;
						// A demo launch with any other code exits silently, with no alert.
						if (!string.Equals(text2, "100") && !string.Equals(text2, "101"))
						{
							return;
						}
					}
					else
					{
						// Only DEMO and FULL are known types. Anything else gets the localized
						// license-error alert.
						if (!(text.ToUpper() == "FULL"))
						{
							SysUtil.ShowAlert("PrinoVex EDB Converter", GetMessage("Error occurs while license validation"), Choice.OK, IconType.Error);
							return;
						}
						Common.IsDemoVersion = false;
						// Under FULL, code "101" pre-activates the main view. For example,
						// arguments FULL 101 set PreActivatedbtn, FULL 100 leave it unset, and
						// FULL 102 return without showing anything.
						if (string.Equals(text2, "101"))
						{
							OutlookStyleUIView.PreActivatedbtn = true;
						}
						else if (!string.Equals(text2, "100"))
						{
							return;
						}
					}
					// Visual styles and text rendering must be set before the first form is
					// created, so these two calls must stay ahead of new Splash().
					Application.EnableVisualStyles();
					Application.SetCompatibleTextRenderingDefault(defaultValue: false);
					// Application.Run blocks until the splash closes itself after its fade, so the
					// main form only opens once the splash is gone.
					Application.Run(new Splash());
					Application.Run(new Form1(text, text2));
				}
				else
				{
					// Cuts the executable path at its last backslash to get its folder. For
					// example, C:\App\EDB.exe gives C:\App, and Startup.exe is started from there.
					string text3 = Application.ExecutablePath.Substring(0, Application.ExecutablePath.LastIndexOf("\\"));
					Process.Start(text3 + "\\Startup.exe");
					// The current process is ended at once, without running the forms.
					Process.GetCurrentProcess().Kill();
				}
			}
			catch (Exception ex)
			{
				// The exception is logged twice: once as an object, once as its stack trace text.
				m_LogObj.LogError("Program", "Main", ex);
				m_LogObj.LogError("Program", "Main", ex.StackTrace.ToString());
			}
		}

		/// <summary>
		/// Returns the localized text for one of two fixed message keys. It also sets
		/// ClassResourceManager.setLanguage to the culture code that matches the configured
		/// Language, as a side effect. Language names match case-sensitively, so "English" falls to
		/// the default (en-US) while "english" matches. For a key it does not know, it returns the
		/// raw Language setting instead of a message.
		/// </summary>
		private static string GetMessage(string Message)
		{
			string strLanguage = "en-US";
			try
			{
				// If Language is missing, Get returns null and the switch takes the default
				// branch, so English is used.
				strLanguage = ConfigurationManager.AppSettings.Get("Language");
				switch (strLanguage)
				{
				case "english":
					ClassResourceManager.setLanguage = "en-US";
					if (Message == "application is already running")
					{
						return "Another instance of the application is already running.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Error occurs while license validation.";
					}
					break;
				case "hungarian":
					ClassResourceManager.setLanguage = "hu";
					if (Message == "application is already running")
					{
						return "Az alkalmazás egy másik példánya már fut.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Hiba történt a licenc érvényesítése során.";
					}
					break;
				case "norwegian":
					ClassResourceManager.setLanguage = "no";
					if (Message == "application is already running")
					{
						return "En annen forekomst av programmet kjører allerede.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Det oppstår en feil under lisensvalidering.";
					}
					break;
				case "danish":
					ClassResourceManager.setLanguage = "da";
					if (Message == "application is already running")
					{
						return "En anden forekomst af applikationen kører allerede.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Der opstår en fejl under licensvalidering.";
					}
					break;
				case "polish":
					ClassResourceManager.setLanguage = "pl";
					if (Message == "application is already running")
					{
						return "Inna instancja aplikacji jest już uruchomiona.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Wystąpił błąd podczas weryfikacji licencji.";
					}
					break;
				case "portuguese":
					ClassResourceManager.setLanguage = "pt-PT";
					if (Message == "application is already running")
					{
						return "Outra instância do aplicativo já está em execução.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Ocorreu um erro durante a validação da licença.";
					}
					break;
				case "french":
					ClassResourceManager.setLanguage = "fr";
					if (Message == "application is already running")
					{
						return "Une autre instance de l'application est déjà en cours d'exécution.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Une erreur se produit lors de la validation de la licence.";
					}
					break;
				case "italian":
					ClassResourceManager.setLanguage = "it";
					if (Message == "application is already running")
					{
						return "Un'altra istanza dell'applicazione è già in esecuzione.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Si verifica un errore durante la convalida della licenza.";
					}
					break;
				case "japanese":
					ClassResourceManager.setLanguage = "ja";
					if (Message == "application is already running")
					{
						return "アプリケーションの別のインスタンスが既に実行されています。";
					}
					if (Message == "Error occurs while license validation")
					{
						return "ライセンスの検証中にエラーが発生しました。";
					}
					break;
				case "russian":
					ClassResourceManager.setLanguage = "ru";
					if (Message == "application is already running")
					{
						return "Другой экземпляр приложения уже запущен.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Ошибка при проверке лицензии.";
					}
					break;
				case "Czech":
					ClassResourceManager.setLanguage = "cs";
					if (Message == "application is already running")
					{
						return "Jiná instance aplikace již běží.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Při ověřování licence dojde k chybě.";
					}
					break;
				case "German":
					ClassResourceManager.setLanguage = "de";
					if (Message == "application is already running")
					{
						return "Eine andere Instanz der Anwendung wird bereits ausgeführt.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Fehler tritt während der Lizenzvalidierung auf.";
					}
					break;
				case "Spanish":
					ClassResourceManager.setLanguage = "es";
					if (Message == "application is already running")
					{
						return "Ya se está ejecutando otra instancia de la aplicación.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Se produce un error durante la validación de la licencia.";
					}
					break;
				case "Turkish":
					ClassResourceManager.setLanguage = "tr";
					if (Message == "application is already running")
					{
						return "Uygulamanın başka bir örneği zaten çalışıyor.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Lisans doğrulaması sırasında bir hata oluştu.";
					}
					break;
				case "Nederlands":
					ClassResourceManager.setLanguage = "nl";
					if (Message == "application is already running")
					{
						return "Er is al een ander exemplaar van de toepassing actief.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Er treedt een fout op tijdens de licentievalidatie.";
					}
					break;
				case "chinese":
					ClassResourceManager.setLanguage = "zh";
					if (Message == "application is already running")
					{
						return "该应用程序的另一个实例已在运行。";
					}
					if (Message == "Error occurs while license validation")
					{
						return "许可证验证时出错。";
					}
					break;
				// "German" and "Deutsch" both select de. Likewise "danish", "dansk" and "Dansk"
				// all select da.
				case "Deutsch":
					ClassResourceManager.setLanguage = "de";
					if (Message == "application is already running")
					{
						return "Eine andere Instanz der Anwendung wird bereits ausgeführt.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Fehler tritt während der Lizenzvalidierung auf.";
					}
					break;
				case "Italiano":
					ClassResourceManager.setLanguage = "it";
					if (Message == "application is already running")
					{
						return "Un'altra istanza dell'applicazione è già in esecuzione.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Si verifica un errore durante la convalida della licenza.";
					}
					break;
				case "Indonesia":
					ClassResourceManager.setLanguage = "id";
					if (Message == "application is already running")
					{
						return "Contoh lain dari aplikasi sudah berjalan.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Terjadi kesalahan saat validasi lisensi.";
					}
					break;
				case "dansk":
				case "Dansk":
					ClassResourceManager.setLanguage = "da";
					if (Message == "application is already running")
					{
						return "En anden forekomst af applikationen kører allerede.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Der opstår en fejl under licensvalidering.";
					}
					break;
				case "svenska":
					ClassResourceManager.setLanguage = "sv";
					if (Message == "application is already running")
					{
						return "En annan instans av programmet körs redan.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Ett fel uppstår vid licensvalidering.";
					}
					break;
				case "Vietnamese":
					ClassResourceManager.setLanguage = "vi";
					if (Message == "application is already running")
					{
						return "Một phiên bản khác của ứng dụng đang chạy.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Xảy ra lỗi trong khi xác thực giấy phép.";
					}
					break;
				case "Thai":
					ClassResourceManager.setLanguage = "th";
					if (Message == "application is already running")
					{
						return "อินสแตนซ์อื่นของแอปพลิเคชันกำลังทำงานอยู่";
					}
					if (Message == "Error occurs while license validation")
					{
						return "เกิดข้อผิดพลาดขณะตรวจสอบใบอนุญาต";
					}
					break;
				default:
					ClassResourceManager.setLanguage = "en-US";
					if (Message == "application is already running")
					{
						return "Another instance of the application is already running.";
					}
					if (Message == "Error occurs while license validation")
					{
						return "Error occurs while license validation.";
					}
					break;
				}
			}
			catch (Exception)
			{
			}
			// Reached only for an unknown key or after an exception. The caller then gets the
			// configured language name (or null), not a message.
			return strLanguage;
		}

		/// <summary>
		/// Returns the appSettings value for keyName, or null if the section is empty, the key is
		/// absent (the indexer yields null, and .Value throws into the empty catch) or any step
		/// fails.
		/// </summary>
		public static string GetSettingValue(string keyName)
		{
			string result = null;
			try
			{
				// The encrypt step saves a protected section to disk the first time. The decrypt
				// step only unprotects its own in-memory copy, so the file stays encrypted.
				encryptConfigSection("appSettings");
				decryptConfigSection("appSettings");
				// Opens a fresh copy of the configuration. The unprotect done by
				// decryptConfigSection does not carry over, so it is repeated below.
				Configuration configuration = ConfigurationManager.OpenExeConfiguration(Application.ExecutablePath);
				ConfigurationSection section = configuration.GetSection("appSettings");
				KeyValueConfigurationCollection keyValueConfigurationCollection = null;
				keyValueConfigurationCollection = configuration.AppSettings.Settings;
				if (keyValueConfigurationCollection.Count != 0)
				{
					if (section.SectionInformation.IsProtected)
					{
						section.SectionInformation.UnprotectSection();
					}
					result = keyValueConfigurationCollection[keyName].Value;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
			}
			return result;
		}

		/// <summary>
		/// Encrypts the named section in the exe's config file with the DPAPI provider and saves
		/// it, only if it is not protected yet. Returns true if the section was already protected
		/// or was saved, and false under Mono or on any exception.
		/// </summary>
		public static bool encryptConfigSection(string p_strSectName)
		{
			try
			{
				// Mono has no DPAPI provider: its Save fails halfway and leaves an empty config
				// file, losing every setting, so the section stays plain there.
				if (Type.GetType("Mono.Runtime") != null)
				{
					return false;
				}
				Configuration configuration = ConfigurationManager.OpenExeConfiguration(Application.ExecutablePath);
				ConfigurationSection section = configuration.GetSection(p_strSectName);
				if (!section.SectionInformation.IsProtected)
				{
					section.SectionInformation.ProtectSection("DataProtectionConfigurationProvider");
					// ForceSave makes Save write the section even though no setting value changed.
					// Full mode writes every property.
					section.SectionInformation.ForceSave = true;
					configuration.Save(ConfigurationSaveMode.Full);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Unprotects the named section in a freshly opened configuration object. Nothing is saved,
		/// so the file on disk keeps its encrypted form. Returns false only when opening or reading
		/// the section throws.
		/// </summary>
		public static bool decryptConfigSection(string p_strSectName)
		{
			try
			{
				Configuration configuration = ConfigurationManager.OpenExeConfiguration(Application.ExecutablePath);
				ConfigurationSection section = configuration.GetSection(p_strSectName);
				if (section.SectionInformation.IsProtected)
				{
					section.SectionInformation.UnprotectSection();
				}
				KeyValueConfigurationCollection keyValueConfigurationCollection = null;
				keyValueConfigurationCollection = configuration.AppSettings.Settings;
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Catches exceptions thrown on the UI thread during Application.Run. It logs the message
		/// and stack trace and lets the application continue.
		/// </summary>
		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			m_LogObj.LogError("Program", " Application_ThreadException ", e.Exception.Message);
			m_LogObj.LogError("Program", " Application_ThreadException ", e.Exception.StackTrace.ToString());
		}

		/// <summary>
		/// Catches exceptions from any thread that nothing else handled. Logging is all it does.
		/// </summary>
		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			m_LogObj.LogError("Program", "CurrentDomain_UnhandledException", (e.ExceptionObject as Exception).Message);
			m_LogObj.LogError("Program", "CurrentDomain_UnhandledException", (e.ExceptionObject as Exception).StackTrace.ToString());
		}

		/// <summary>
		/// Reports whether another copy of this program is running. The process list includes the
		/// current process, so a count above one means at least one other copy. If the check
		/// throws, it logs the error and returns false, so startup goes on.
		/// </summary>
		private static bool CheckIfAppRunning()
		{
			bool result = false;
			try
			{
				string processName = Process.GetCurrentProcess().ProcessName;
				Process[] processesByName = Process.GetProcessesByName(processName);
				// Mono names every other copy after its runtime ("mono-sgen"), so there a copy is a mono
				// process that runs this program: the first argument after the runtime's options names it.
				if (Type.GetType("Mono.Runtime") != null)
				{
					processesByName = Process.GetProcesses().Where(p => IsCopy(GetCommandLine(p.Id).Split('\0'), processName)).ToArray();
				}
				if (processesByName.Length > 1)
				{
					result = true;
				}
				return result;
			}
			catch (Exception ex)
			{
				m_LogObj.LogError("Program", "CheckIfAppRunning", ex);
				return result;
			}
		}

		/// <summary>
		/// True when the arguments start a mono runtime on the program named p_strName; a wrapper that names
		/// the program further on (xvfb-run, timeout) is no copy.
		/// </summary>
		private static bool IsCopy(string[] p_arrArgs, string p_strName)
		{
			// Example: the command line "mono-sgen", "--debug", "EDB.exe", "DEMO" starts with a
			// mono name. The first later argument without a leading dash is EDB.exe, which gives
			// EDB. An empty command line splits into one empty string, which never starts with
			// "mono".
			return Path.GetFileName(p_arrArgs[0]).StartsWith("mono") && Path.GetFileNameWithoutExtension(p_arrArgs.Skip(1).FirstOrDefault(a => !a.StartsWith("-")) ?? "") == p_strName;
		}

		/// <summary>
		/// The arguments a process was started with, separated by '\0' (Linux), or "" when they cannot be read.
		/// </summary>
		private static string GetCommandLine(int processId)
		{
			try
			{
				// A process that exits or cannot be read gives "", so IsCopy never counts it as a
				// copy.
				return File.ReadAllText("/proc/" + processId + "/cmdline");
			}
			catch (Exception)
			{
				return "";
			}
		}
	}
}
