/*
 * Sends processing errors and cancellation outcomes both to local listeners, through static
 * events, and to people, through e-mail built from a ProcessingLog. Error handling may first mail
 * an HTML report and then always raises ErrorNotification for the user interface. Cancellation
 * results only produce mail. Support mail is plain text with the processed file attached. All mail
 * goes through the shared Mailer instance and is built but not sent when Settings.Debug is set. In
 * the error and cancellation paths, mail failures become text notifications and log entries rather
 * than exceptions.
 */
using System;
using System.IO;
using System.Net.Mail;
using zalleTec.Connector.Config;
using zalleTec.Connector.Core;
using zalleTec.Connector.Exceptions;
using zalleTec.Connector.Logs;
using zalleTec.Connector.Services;

namespace zalleTec.Connector
{
	public static class Notifier
	{
		/// <summary>
		/// Each event has its own lock, so raising one never waits on handlers of the other;
		/// handlers run while the lock is held, so concurrent raisers of the same event are
		/// serialized.
		/// </summary>
		static object msgNotifLocker = new object();
		static object errorLocker = new object();

		public static event MessageNotificationEventHandler ErrorMessageNotification;
		public static event ErrorNotification ErrorNotification;

		/// <summary>
		/// Raises ErrorMessageNotification with plain text; the mail paths below also use it to
		/// report failed e-mails, and with no subscribers the text is dropped.
		/// </summary>
		internal static void NotifyError(string message)
		{
			lock (msgNotifLocker)
			{
				if (ErrorMessageNotification != null)
					ErrorMessageNotification(message);
			}
		}

		/// <summary>
		/// Fatal errors skip the e-mail, but every error still reaches ErrorNotification, which is
		/// raised after the mail attempt whether or not that attempt succeeded.
		/// </summary>
		internal static void NotifyError(Exception ex,
									     ProcessingLog log,
										 bool isFatal = false)
		{
			if (Settings.Default.ErrorEmailNotif)
			{
				// Enviar e-mail
				//
				if (!isFatal)
				{
					try
					{
						// OriginalFilePath supplies only the name used in the subject and body;
						// the location line uses OriginalFileBackup instead.
						var theFileName = Path.GetFileName(log.OriginalFilePath);

						// Placeholders: {0} file name, {1} backup path, {2} exception message, {3}
						// and {4} application name and version, {5} log messages joined with HTML
						// line breaks.
						string body = string.Format(
							@"Ha ocurrido un error al procesar el archivo {0}.<br/>
Por favor, revise el formato del archivo y su contenido y, si el error persiste, contacte
al equipo de soporte de zalleTec, con mucho gusto será atendido.
<br/><br/>
El archivo ha sido renombrado y movido a la carpeta de errores. Puede localizarlo en:<br/>
{1}
<br/><br/>
Detalles: '{2}' <br/><br/>
{5} <br/><br/>
<hr/>
Este mensaje ha sido generado autom&aacute;ticamente por {3} v{4}.
<hr/>
<a href=""http://vendor.example""> zalleTec (http://vendor.example)</a> <br/>
<a href=""mailto://soporte@vendor.example"">soporte@vendor.example</a>
",
							theFileName,
							log.OriginalFileBackup,
							ex.Message,
							Settings.Default.AppName,
							Settings.Default.AppVersion,
							string.Join("<br/>", log.Messages)
						);

						// Obtener un mensaje del mailer.
						//
						var mail = Mailer.Instance.CreateCompanyPrototypeMessage();

						mail.Subject = string.Format(@"Error - {0}", theFileName);
						mail.Body = body;

						// In debug mode the message is still built, so formatting errors reach the
						// catch below, but nothing is sent.
						if (!Settings.Debug)
							Mailer.Instance.SendAsyncMail(mail,mailer_SendCompleted);
					}
					catch (Exception mailEx)
					{
						// Only synchronous failures land here and are recorded instead of thrown,
						// so the event below still fires; errors from the asynchronous send arrive
						// in mailer_SendCompleted.
						NotifyError(
							string.Format(
								"No se pudo enviar el correo de notificación de error: '{0}'",
								mailEx.Message ));
						log.Exceptions.Add(mailEx);
					}
				}
			}

			// Levantar el evento local para que sea atendido por la instancia
			// de la interfaz gráfica.
			//
			lock (errorLocker)
			{
				if (ErrorNotification!=null)
					ErrorNotification(ex, log, isFatal);
			}
		}


		/// <summary>
		/// Mails a summary only when error mail is enabled and the service call succeeded; nothing
		/// is sent for failed calls and no event is raised.
		/// </summary>
		internal static void NotifyCancellationResult(ICancellationServiceResult serviceResult,
													  ProcessingLog log)
		{
			// Revisar la configuración de email.
			//
			if (Settings.Default.ErrorEmailNotif &&
				serviceResult.IsOk)
			{
				try
				{
					var okFoliosInfos = string.Empty;
					var notOkFoliosInfos = string.Empty;
					var notFoundFoliosInfos = string.Empty;
					// Not-found invoice and payroll folios are counted together; each body section
					// is built only when its count is above zero and otherwise stays empty.
					var countFoliosNotFounds = serviceResult.NotFoundInvoiceFolios.Count +
												serviceResult.NotFoundPayrollFolios.Count;

					if (serviceResult.FoliosOk.Count > 0)
					{
						okFoliosInfos = "<p>Comprobantes cancelados correctamente:</p><ul>";

						foreach (var folio in serviceResult.FoliosOk)
						{
							// Each entry shows UUID and status code; the suffix is added only when
							// SerieFolio is not empty, e.g. " [Folio: A12]".
							okFoliosInfos +=
								string.Format(@"<li><b>{0}{2}</b> (C&oacute;digo {1})</li>",
								              folio.Uuid, folio.Status,
											  string.IsNullOrEmpty(folio.SerieFolio)?string.Empty:string.Format(" [Folio: {0}]",folio.SerieFolio));
						}

						okFoliosInfos += "</ul>";
					}

					if (serviceResult.FoliosNotOk.Count > 0)
					{
						notOkFoliosInfos = "<p>Comprobantes que no pudieron ser cancelados:</p><ul>";

						foreach (var folio in serviceResult.FoliosNotOk)
						{
							notOkFoliosInfos +=
								string.Format(@"<li><font color=""red""><b>{0}{3}</b></font> (C&oacute;digo {1}) {2}</li>",
										folio.Uuid, folio.Status, folio.Error,
										string.IsNullOrEmpty(folio.SerieFolio)?string.Empty:string.Format(" [Folio: {0}]",folio.SerieFolio));
						}

						notOkFoliosInfos += "</ul>";
					}

					if (countFoliosNotFounds > 0)
					{
						notFoundFoliosInfos = "<p>Comprobantes que no se encontraron en el sistema:</p><ul>";

						foreach (var uuid in serviceResult.NotFoundInvoiceFolios)
						{
							notFoundFoliosInfos +=
								string.Format(@"<li><font color=""red""><b>{0}</b></font></li>",
										uuid);
						}

						foreach (var uuid in serviceResult.NotFoundPayrollFolios)
						{
							notFoundFoliosInfos +=
								string.Format(@"<li><font color=""red""><b>{0}</b></font></li>",
										uuid);
						}

						notFoundFoliosInfos += "</ul>";
					}

					var theFileName = Path.GetFileName(log.OriginalFilePath);

					// The attempted total adds the not-found count to Folios.Count: with 4 folios
					// and 2 not found, the body reports 6.
					string body = string.Format(
@"
<font size=""2"" face=""verdana"" color=""#083F75"">
<p>Se ha procesado un archivo de cancelaciones.</p>
<ul>
	<li>Cancelacines correctas: {0}</li>
	<li>Cancelacines fallidas: {1}</li>
	<li>Comprobantes no encontrados en el sistema: {7}</li>
	<li>Total de cancelaciones intentadas: {2}</li>
</ul>
{3}
{4}
{8}

<br/>
<hr/>
Este mensaje ha sido generado autom&aacute;ticamente por {5} v{6}.
<hr/>
<a href=""http://vendor.example""> zalleTec (http://vendor.example)</a> <br/>
<a href=""mailto://soporte@vendor.example"">soporte@vendor.example</a>
</font>
",
						serviceResult.FoliosOk.Count,
						serviceResult.FoliosNotOk.Count,
						serviceResult.Folios.Count + countFoliosNotFounds,
						okFoliosInfos,
						notOkFoliosInfos,
						Settings.Default.AppName,
						Settings.Default.AppVersion,
						countFoliosNotFounds,
						notFoundFoliosInfos
					);

					// Obtener un mensaje del mailer.
					//
					var mail = Mailer.Instance.CreateCompanyPrototypeMessage();

					// The subject counts only successes and failures; not-found folios appear only
					// in the body.
					mail.Subject = string.Format(
						@"{0} factura(s) cancelada(s), {1} fallida(s)",
						serviceResult.FoliosOk.Count,
						serviceResult.FoliosNotOk.Count
					);

					mail.Body = body;

					if (!Settings.Debug)
						Mailer.Instance.SendAsyncMail(mail, mailer_SendCompleted);
				}
				catch (Exception mailEx)
				{
					NotifyError(
						string.Format(
							"No se pudo enviar el correo de notificación de error: '{0}'",
							mailEx.Message));
					log.Exceptions.Add(mailEx);
				}
			}
		}

		/// <summary>
		/// Enviar correo al soporte de zalleTec sobre un error encontrado en el proceso.
		/// </summary>
		/// <param name="ex">La excepción con valores para notificar y procesar.</param>
		/// <param name="log">La bitácora de procesamiento.</param>
		/// <param name="cfg">La configuración actual de la aplicación.</param>
		internal static void NotifySupport(InvalidServerResponseException ex,
			ProcessingLog log, Settings cfg)
		{
			// Puts the raw server response into the incident text before delegating to the shared
			// builder.
			var txtIncident = string.Format(
				"{0} ha recibido una respuesta no válida del servidor:\n'{1}'",
				cfg.AppName,
				ex.Response
			);

			NotifySupport(ex, ex.Service, log, cfg, txtIncident);
		}

		internal static void NotifySupport(ServiceProtocolException ex,
			ProcessingLog log, Settings cfg)
		{
			// This incident text carries no response; the exception message still reaches the
			// body's Extra line.
			var txtIncident = string.Format(
			"{0} ha detectado un error en el protocolo de comunicación con el servidor.",
				cfg.AppName
			);

			NotifySupport(ex, ex.Service, log, cfg, txtIncident);
		}

		/// <summary>
		/// Builds plain-text support mail with the service account and whether the service is a
		/// CfdfInvoiceService. There is no catch here, so failures building the mail or attachment
		/// propagate to the caller, and no completion callback is passed, so asynchronous send
		/// errors are not reported locally.
		/// </summary>
		private static void NotifySupport(Exception ex, IServiceProxy service,
			ProcessingLog log, Settings cfg, string incident)
		{
			var fullPath = log.OriginalFilePath;
			var fileName = Path.GetFileName(fullPath);
			var isCfdf = (service is CfdfInvoiceService);

			var body = string.Format(
@"Error al procesar el archivo:
'{2}'

{3}

Favor de brindar soporte inmediato.

Datos adicionales:
-----------------
Id de cuenta / RFC: {4}
Usa CFDFactura: {5}
Extra: {6}
--------------------------
Mensaje generado automáticamente por {0} v{1}
",
				cfg.AppName, cfg.AppVersion, fullPath,
				incident, service.Account,
				isCfdf ? "Sí" : "No",
				ex.Message
			);

			var mail = Mailer.Instance.CreateSupportPrototypeMessage();

			mail.Subject = string.Format(@"Error {0} - {1}", cfg.AppName, fileName);
			mail.Body = body;

			// Adjuntar ticket que causó el error.
			if (File.Exists(log.OriginalFileBackup))
				fullPath = log.OriginalFileBackup;
			else if (File.Exists(log.OriginalFilePath))
				fullPath = log.OriginalFilePath;
			else
				fullPath = null;

			if (fullPath != null)
			{
				var attachment = new Attachment(fullPath);
				attachment.Name = fileName;
				mail.Attachments.Add(attachment);
			}

			if (!Settings.Debug)
				Mailer.Instance.SendAsyncMail(mail);
		}

		/// <summary>
		/// Notificar localmente cuando no se pudo enviar un correo.
		/// </summary>
		/// <param name="sender">El mailer que envió el mensaje.</param>
		/// <param name="e">El resultado de operación del envío del mensaje.</param>
		static void mailer_SendCompleted(Mailer sender, MailerSendCompletedEventArgs e)
		{
			// When the alternative server was used, the extra text gives the primary server's
			// error, while the main text reports the error of LastEventArgs.
			if (!e.IsOk)
			{
				var extAlter = @"";

				if (e.AternativeServerEventArgs!=null)
					extAlter = string.Format(
						"\n\n* Se ha utilizado la configuración de correo alternativa, al utilizar la primaria se reportó el siguiente error:\n'{0}'",
						e.MainServerEventArgs.Error.Message
					);

				NotifyError(string.Format("No se pudo enviar el correo de notificación de error: '{0}'.{1}",
				                          e.LastEventArgs.Error.Message,
				                          extAlter));
			}
		}
	}
}
