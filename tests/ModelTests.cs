/*
 * Checks that AllEnums.GetEnumDescription and Common_Message.GetEnumDescription agree: each gives
 * a value's Description attribute, otherwise its name, and for a number that is not a member, such
 * as 7, its digits.
 */
using System;
using System.ComponentModel;
using TORTEZA.MailExaminerCommon;
using Xunit;

namespace EDB_Recovery.Tests
{
    public class EnumDescriptionTests
    {
        public enum Sample
        {
            [Description("Keep the folder tree")]
            Described,
            Plain
        }

        [Theory]
        [InlineData(Sample.Described, "Keep the folder tree")]
        [InlineData(Sample.Plain, "Plain")]
        [InlineData((Sample)7, "7")]
        public void DescriptionOrElseTheValueNameIsGiven(Sample value, string expected)
        {
            Assert.Equal(expected, AllEnums.GetEnumDescription(value));
            Assert.Equal(expected, Common_Message.GetEnumDescription(value));
        }
    }
}
