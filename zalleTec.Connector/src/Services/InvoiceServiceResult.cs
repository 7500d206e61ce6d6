/*
 * Holds the outcome of an invoice service call, which is the XML text and a base64 PDF, and writes
 * both to the output directory. SaveData builds a path template from the output directory and the
 * processor's file-name format, then calls SetOutputFileFormat. That method resolves each wildcard
 * used in the template from the current time, the invoice XML, the input file name or BankName,
 * and hands the result to the file name generator. XmlData, PdfBase64Data and BankName must be set
 * before SaveData runs, because the file name and the written files are taken from them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using zalleTec.Connector.Config;
using zalleTec.Connector.Exceptions;
using zalleTec.Connector.Processors;
using zalleTec.Utilities.Names;

namespace zalleTec.Connector.Services {
    internal class InvoiceServiceResult : BaseServiceResult, IInvoiceServiceResult {
        /// <summary>
        /// Cache for PdfData, filled on first read.
        /// </summary>
        private string pdfData;

        public string XmlData { get; set; }
        public bool HasXml {
            get { return !string.IsNullOrEmpty(XmlData); }
        }
        public string PdfBase64Data { get; set; }
        /// <summary>
        /// Decodes once and keeps the result. A change to PdfBase64Data after the first read does
        /// not change the returned text.
        /// </summary>
        public string PdfData {
            get {
                if(string.IsNullOrEmpty(pdfData) && !string.IsNullOrEmpty(PdfBase64Data)) {
                    byte[] pdfBytes = Convert.FromBase64String(this.PdfBase64Data);
                    // The bytes become a string through ISO-8859-1, one char per byte, so no
                    // byte of the PDF is lost whatever the system code page is.
                    pdfData = Encoding.GetEncoding(28591).GetString(pdfBytes);
                }

                return pdfData;
            }
        }
        /// <summary>
        /// Checks only the base64 text, so a value that is not valid base64 still counts as a PDF.
        /// </summary>
        public bool HasPdf {
            get { return !string.IsNullOrEmpty(PdfBase64Data); }
        }
        public string ClientEmail { get; set; }
        public bool? InvoiceSentToClient { get; set; }
        public string InvoiceSendToClientError { get; set; }
        public bool? InvoiceSendServerCfg { get; set; }
        public string BankName { get; set; }

        /// <summary>
        /// Writes nothing when both the XML and the PDF are empty.
        /// </summary>
        public override void SaveData(BaseStandardProcessor processor) {
            if(HasXml || HasPdf) {
                string outputFilePath = null;

                try {
                    Settings processorCfg = processor.Cfg;
                    string innerPath = processorCfg.OutputKeepDirStructureFromInput ? processor.InnerInputFileDir : "";
                    // For example, OutputDir "out", innerPath "a" and format F give "out/a/F.xml"
                    // with '/' as the separator. The wildcards in F are replaced later.
                    string outputPathWithFormat = $"{Path.Combine(processorCfg.OutputDir, innerPath)}{Path.DirectorySeparatorChar}{processor.OutputFileNameFormat}.xml";

                    IFileNameGenerator fng = new FileNameGenerator();
                    SetOutputFileFormat(fng, outputPathWithFormat, processor.ProcessingFile);
                    // A free path is computed once, so an earlier invoice is never overwritten and
                    // the XML and the PDF share one base name and one sequence number.
                    string generatedFilePath = fng.GenerateName(processor.ReceivedAt, EnsureEnum.FileDoNotExists);

                    if(!Directory.Exists(Path.GetDirectoryName(generatedFilePath))) {
                        Directory.CreateDirectory(Path.GetDirectoryName(generatedFilePath));
                    }

                    if(HasXml) {
                        // Set before writing, so the exception message names the file that failed.
                        // It stays null if the failure comes before any write.
                        outputFilePath = generatedFilePath;
                        File.WriteAllText(outputFilePath, this.XmlData);
                        processor.Logger.CurrentLog.StampedInvoiceFile = outputFilePath;
                    }

                    if(HasPdf) {
                        // Preparar el nombre del PDF cambiando la extensión del XML
                        outputFilePath = Path.ChangeExtension(generatedFilePath, ".pdf");
                        File.WriteAllBytes(outputFilePath, Convert.FromBase64String(this.PdfBase64Data));
                        processor.Logger.CurrentLog.PdfFile = outputFilePath;
                    }
                }
                catch(Exception ex) {
                    // Wraps every failure, including bad base64, XML that cannot be parsed, and IO
                    // errors.
                    throw new FileHandlingException(outputFilePath, String.Format("No se pudo crear el archivo '{0}'.", outputFilePath), ex);
                }
            }
        }

        protected void SetOutputFileFormat(IFileNameGenerator fng, string format, string file) {
            fng.StampDate = true;

            // The flags make the pattern case-insensitive and capture only named groups.
            string pattern = @"(?in)";

            bool first = true;
            foreach(KeyValuePair<string, string> wc in BaseStandardProcessor.InvoiceFileFormatWildcards) {
                // Wildcards a→A and b→B give "(?in)(?<a>A)|(?<b>B)". Each wildcard value is regex
                // text.
                pattern += (first ? "" : "|") + "(?<" + wc.Key + ">" + wc.Value + ")";
                first = false;
            }

            MatchCollection matches = Regex.Matches(format, pattern);

            Group group;
            Dictionary<string, string> usedWildcards = new Dictionary<string, string>();
            // For each wildcard, the first match where its group succeeded supplies the literal
            // text found in the format, and that text is stored under the wildcard's key.
            foreach(KeyValuePair<string, string> wc in BaseStandardProcessor.InvoiceFileFormatWildcards) {
                foreach(Match m in matches) {
                    group = m.Groups[wc.Key];

                    if(group.Success) {
                        usedWildcards[wc.Key] = group.Value;
                        break;
                    }
                }
            }

            // Obtener el formato de fecha a utilizar del comodín "fecha" (lo que sigue a ":")
            bool stampDate = usedWildcards.ContainsKey("fecha");
            string dateFormat = null;
            if(stampDate) {
                // Takes what lies after the last colon and before the last '>'. For a matched text
                // "<fecha:yyyyMMdd>", the result is "yyyyMMdd".
                Match dateMatch = Regex.Match(usedWildcards["fecha"], @"(?in).*:\s*(?<date_format>.*)>");
                group = dateMatch.Groups["date_format"];
                // With no such part, dateFormat stays null, and the "fecha" case falls back to
                // fng.DateStampFormat.
                if(group.Success)
                    dateFormat = group.Value;
            }

            // Obtener los datos del xml si el formato del nombre del archivo lo requiere
            XmlDocument xml = null;
            List<string> keysXmlData = new List<string>() { "rfc_emisor", "rfc_cliente", "folio", "serie" };
            // The XML is parsed only when one of these four wildcards appears. Whitespace-only XML
            // is still written by SaveData but is not parsed here.
            if(!string.IsNullOrWhiteSpace(XmlData) && keysXmlData.Any(s => usedWildcards.ContainsKey(s))) {
                xml = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while loading.
                xml.XmlResolver = null;
                xml.LoadXml(XmlData);
            }

            Dictionary<string, string> wildcardsValues = new Dictionary<string, string>();
            string value;
            foreach(KeyValuePair<string, string> wc in usedWildcards) {
                value = "";

                // Any failure leaves the value empty, which removes the wildcard's text from the
                // name. A failure can be a null xml when XmlData is blank, or a missing element or
                // attribute.
                try {
                    switch(wc.Key) {
                        case "fecha":
                            if(string.IsNullOrWhiteSpace(dateFormat))
                                dateFormat = fng.DateStampFormat;
                            // Uses the current time, not processor.ReceivedAt.
                            value = DateTime.Now.ToString(dateFormat);
                            break;
                        case "rfc_emisor":
                            // The indexer looks up a child element by its qualified name.
                            value = xml["cfdi:Comprobante"]["cfdi:Emisor"].Attributes["Rfc"].Value;
                            break;
                        case "rfc_cliente":
                            value = xml["cfdi:Comprobante"]["cfdi:Receptor"].Attributes["Rfc"].Value;
                            break;
                        case "folio":
                            value = xml["cfdi:Comprobante"].Attributes["Folio"].Value;
                            break;
                        case "serie":
                            value = xml["cfdi:Comprobante"].Attributes["Serie"].Value;
                            break;
                        case "nombre_original":
                            value = Path.GetFileNameWithoutExtension(file);
                            break;
                        case "banco":
                            value = this.BankName ?? "";
                            break;
                    }
                } catch {
                    // Nothing to do here
                }

                // The map is keyed by the matched text, so the replacement below swaps that
                // literal text. A wildcard with no case in the switch becomes "".
                wildcardsValues[wc.Value] = value;
            }

            string path = format;
            foreach(KeyValuePair<string, string> validValue in wildcardsValues) {
                // Replaces every occurrence of the matched text in the template.
                path = path.Replace(validValue.Key, validValue.Value);
            }

            // The generator then adds a sequence number when the name is taken, as the format
            // below allows.
            fng.SetPrototypePath(path);
            fng.FileNameFormat = "{base_name}{sequence_sep}{sequence}{extension}";
        }
    }
}
