/*
 * Tests Settings validation and storage: GetConfigErrors is given a copy with one broken value per
 * rule and is checked for the expected error type per property, and for no entry on valid ones. A
 * second test saves an edited copy with Settings.Set, reloads Settings.Default and reads the
 * values back.
 */
using System.IO;
using Xunit;
using zalleTec.Connector.Config;

namespace zalleTec.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void GetConfigErrors_ReportsEachRule()
        {
            var s = Settings.CreateCopy();
            // A fresh folder in the temp path that exists, so the folders set to it pass the
            // folder check.
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            s.MonitoredDir = "";
            s.CancellationInputDir = Path.Combine(dir, "missing");
            s.OutputDir = s.OrigInvoiceStoreDir = s.ErrorStoreDir = s.LogDir = dir;
            // An SMTP server with an empty user is Required; 70000 is above the highest TCP port,
            // 65535, so Invalid.
            s.SmtpServer = "127.0.0.1"; s.SmtpUser = ""; s.SmtpPassword = "x"; s.SmtpPort = 70000;
            s.NotificationEmail = "no es correo";
            // The C# literal holds two backslashes in a row, which the format check rejects.
            s.FileNameFormat = "<folio>\\\\x";

            var e = s.GetConfigErrors();

            Assert.Equal(Settings.ErrorTypeEnum.Required, Assert.Single(e["MonitoredDir"]));
            Assert.Equal(Settings.ErrorTypeEnum.InvalidFolder, Assert.Single(e["CancellationInputDir"]));
            Assert.Equal(Settings.ErrorTypeEnum.Required, Assert.Single(e["SmtpUser"]));
            Assert.Equal(Settings.ErrorTypeEnum.Invalid, Assert.Single(e["SmtpPort"]));
            Assert.Equal(Settings.ErrorTypeEnum.Invalid, Assert.Single(e["NotificationEmail"]));
            Assert.Equal(Settings.ErrorTypeEnum.Invalid, Assert.Single(e["FileNameFormat"]));
            // The existing folder and a filled-in server leave no entry at all for their keys.
            Assert.False(e.ContainsKey("OutputDir"));
            Assert.False(e.ContainsKey("SmtpServer"));
        }

        [Fact]
        public void Set_SavesSettingsThatAreReadBackFromTheStore()
        {
            var s = Settings.CreateCopy();
            s.SmtpServer = "smtp.round.trip";
            s.SmtpPort = 2525;
            // Flipping the stored value makes sure the read-back reflects the save.
            s.GetPdf = !Settings.Default.GetPdf;
            Settings.Set(s);

            // Reload reads the store again, so the asserts below check what was saved rather than
            // the values kept in memory.
            Settings.Default.Reload();

            Assert.Equal("smtp.round.trip", Settings.Default.SmtpServer);
            Assert.Equal(2525, Settings.Default.SmtpPort);
            Assert.Equal(s.GetPdf, Settings.Default.GetPdf);
        }
    }
}
