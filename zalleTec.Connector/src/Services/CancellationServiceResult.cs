using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using zalleTec.Connector.Config;
using zalleTec.Connector.Exceptions;
using zalleTec.Connector.Processors;
using zalleTec.Utilities.Names;

namespace zalleTec.Connector.Services {
    /// <summary>
    /// Holds the result of a batch cancellation and saves its receipt XML when the service returned
    /// one.
    /// </summary>
    internal class CancellationServiceResult : BaseServiceResult, ICancellationServiceResult {

        private IList<ICancellationFolio> foliosOK;
        private IList<ICancellationFolio> foliosNotOK;

        /// <summary>
        /// Indica si la cancelación en lote generó un acuse.
        /// </summary>
        public bool HasAck {
            get { return !string.IsNullOrWhiteSpace(AckXmlData); }
        }

        /// <summary>
        /// Acuse de la cancelación en lote.
        /// </summary>
        public string AckXmlData { get; set; }

        /// <summary>
        /// Fecha del acuse de la cancelación en lote.
        /// </summary>
        public string DateString { get; set; }

        /// <summary>
        /// Firma del proveedor del acuse de la cancelación en lote.
        /// </summary>
        public string Signature { get; set; }

        /// <summary>
        /// Archivos que fueron procesados para la cancelación.
        /// </summary>
        public IList<ICancellationFolio> Folios { get; set; }

        /// <summary>
        /// Folios que se intentó cancelar pero no se encontraron en el sistema de cancelaciones (facturas).
        /// </summary>
        public IList<string> NotFoundInvoiceFolios { get; set; }

        /// <summary>
        /// Folios que se intentó cancelar pero no se encontraron en el sistema de cancelaciones (recibos de nómina).
        /// </summary>
        public IList<string> NotFoundPayrollFolios { get; set; }

        public CancellationServiceResult() : base() {
            // The lists start empty so that FoliosOk, FoliosNotOk and callers can read them
            // without null checks.
            this.Folios = new List<ICancellationFolio>();
            this.NotFoundInvoiceFolios = new List<string>();
            this.NotFoundPayrollFolios = new List<string>();
        }

        public override void SaveData(BaseStandardProcessor processor) {
            // A blank receipt writes nothing, even when individual folios were processed.
            if(HasAck) {
                string outputFilePath = null;

                try {
                    Settings processorCfg = processor.Cfg;
                    string innerPath = processorCfg.OutputKeepDirStructureFromInput ? processor.InnerInputFileDir : "";
                    // The input directory structure is never kept for receipts; they all go
                    // straight into OutputDir.
                    innerPath = "";
                    string outputPath = Path.Combine(processorCfg.OutputDir, innerPath);

                    IFileNameGenerator fng = new FileNameGenerator();
                    SetOutputFileFormat(fng, outputPath, processor.ProcessingFile);
                    outputFilePath = fng.GenerateName(processor.ReceivedAt);
                    // CreateDirectory does nothing when the directory already exists, so no
                    // existence check is needed.
                    Directory.CreateDirectory(Path.GetDirectoryName(outputFilePath));

                    File.WriteAllText(outputFilePath, AckXmlData);
                    // The receipt path is recorded in the same log field that invoices use for
                    // their stamped file.
                    processor.Logger.CurrentLog.StampedInvoiceFile = outputFilePath;
                }
                catch(Exception ex) {
                    throw new FileHandlingException(outputFilePath, String.Format("No se pudo crear el archivo '{0}'.", outputFilePath), ex);
                }
            }
        }

        public IList<ICancellationFolio> FoliosOk {
            get {
                if(foliosOK == null) {
                    // The split is computed once; folios added to Folios after the first read are
                    // not reflected.
                    foliosOK = Folios.Where(f => f.IsOk).ToList().AsReadOnly();
                }

                return foliosOK;
            }
        }

        public IList<ICancellationFolio> FoliosNotOk {
            get {
                if(foliosNotOK == null) {
                    foliosNotOK = Folios.Where(f => !f.IsOk).ToList().AsReadOnly();
                }

                return foliosNotOK;
            }
        }

        protected void SetOutputFileFormat(IFileNameGenerator fng, string outputDir, string file) {
            fng.StampDate = true;
            // The receipt name embeds the input file name with its extension, so for "lote.csv" it
            // becomes "Acuse de Cancelacion (lote.csv).xml".
            string path = String.Format("Acuse de Cancelacion ({0}).xml", Path.GetFileName(file));
            path = Path.Combine(outputDir, path);
            fng.SetPrototypePath(path);
            fng.FileNameFormat = "{base_name}{sequence_sep}{sequence}{extension}";
        }
    }
}
