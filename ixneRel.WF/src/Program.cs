/*
 * Starts the Windows Forms application on the main form and holds the shared message helpers the
 * rest of the UI calls. Exceptions that escape UI event handlers go through the thread exception
 * hook to an error box that shows only their message. The message boxes and questions here all use
 * the configured application name as their caption, and debug text opens in a viewer form only
 * when debug mode is on.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Text;
using ixneRel.WF;
using zalleTec.Connector.Config;
using zalleTec.Connector.Core;

namespace ixneRel.WF
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // Subscribed before Application.Run so that unhandled exceptions raised on the UI
            // thread reach HandleException instead of the default error dialog.
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmMain());
        }

        public static string EliminaAcentos(string texto)
        {
            // FormD splits accented letters into a base letter plus a combining mark, and the
            // regex then drops the marks. For example, "Año 1" gives "Ano1".
            string textoNormalizado = texto.Normalize(NormalizationForm.FormD);
            // Anything other than ASCII letters and digits is dropped too, including spaces,
            // punctuation and letters that have no decomposition; a null input throws at
            // Normalize.
            string resultado = Regex.Replace(textoNormalizado, @"[^a-zA-Z0-9]", "");

            return resultado;
        }


        public static string GetVersion()
        {
            return Settings.Default.AppVersion;
        }

        #region Exception management

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // All untrapped-exceptions from the WF thread end here
            HandleException(e.Exception);
        }

        /// <summary>
        /// Only the message text is shown; the stack trace and inner exceptions are not displayed.
        /// </summary>
        public static void HandleException(Exception ex)
        {
            ShowError(ex.Message);
        }

        public static void ShowIfDebug(string msg)
        {
            // When debug mode is off the message is discarded and no window opens.
            if (Settings.Debug)
            {
                var dbgFrm = new FrmViewer(msg);
                dbgFrm.ShowDialog();
            }
        }

        public static void ShowInfo(string msg)
        {
            ShowMessage(msg, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void ShowError(string msg)
        {
            ShowMessage(msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult ShowOKCancelMessage(string msg, MessageBoxIcon icon = MessageBoxIcon.Information)
        {
            return ShowMessage(msg, MessageBoxButtons.OKCancel, icon);
        }

        private static DialogResult ShowMessage(string msg, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(msg, Settings.Default.AppName, buttons, icon);
        }

        public static DialogResult ShowYesNoQuestion(string msg,
            MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            return MessageBox.Show(msg, Settings.Default.AppName,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, defaultButton);
        }

        /// <summary>
        /// Returns an empty string unless the alternative mail server was used. In that case it
        /// returns a note with the primary server's error message, meant to be appended to a result
        /// message.
        /// </summary>
        public static string GetStdWarningFromSendResult(MailerSendCompletedEventArgs ee)
        {
            var warning = "";
            if (ee.AternativeServerEventArgs != null)
                warning = string.Format("\n\n* Se ha utilizado la configuración de correo alternativa, al utilizar la primaria se reportó el siguiente error:\n'{0}'", ee.MainServerEventArgs.Error.Message);
            return warning;
        }
        #endregion Exception management
    }
}
