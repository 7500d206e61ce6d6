using zalleTec.Connector.Exceptions;

namespace zalleTec.Connector.Processors
{
    /// <summary>
    /// Basic approach to handle error on the procesor level.
    /// </summary>
    [Processor("standard-unknownfile-processor", ".*", false, ProcessorPriority.Low, ProcessorContext.Invoice)]
    public class UnkownFileProcessor : BaseProcessor {
        
        /// <summary>
        /// Redefiniciónd del método DoProcessing para generar una excepción
        /// de tipo UnknownFileException de forma que se cargue el archivo sin 
        /// procesar en la carpeta del procesador en cuestión y se remueva la
        /// información del archivo y dicho proceso de la base de datos de
        /// proceso de Archivos (BD : ProcessingLog)
        /// </summary>
        /// <returns></returns>
        protected override bool DoProcessing() {
            // Matches any file name at low priority, so files not claimed by a more specific
            // processor fall through to here and are rejected.
            throw new UnknownFileException(ProcessingFile,
                "No se como procesar el archivo."
            );
        }
    }
}
