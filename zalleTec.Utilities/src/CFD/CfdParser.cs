using System.Xml;

namespace zalleTec.Utilities.CFD
{
    /// <summary>
    /// Rappresenta un elemento di tipo Cfd32 oppure Cfd22.
    /// </summary>
    public enum CfdVersionEnum { Cfd32, Cfd22 }

    /// <summary>
    /// Contiene funzioni comuni per un elemento di tipo <see cref="System.Xml.XmlDocument"/> che vuole rappresentare un CFD/CFDI.
    /// </summary>
    public class CfdParser
    {
        #region Props
        public CfdVersionEnum Version
        {
            get;
            protected set;
        }
        public XmlDocument Cfd
        {
            get;
            protected set;
        }
        #endregion

        protected string prefix;
        protected XmlNamespaceManager xmlManager;
      

        /// <summary>
        /// Crea una nuova istanza di CFD.
        /// </summary>
        /// <param name="cfd">Il codice XML del CFD.</param>
        /// <param name="version">La versione del CFD.</param>
        public CfdParser(string cfd, CfdVersionEnum version = CfdVersionEnum.Cfd32)
        {
            XmlDocument cfdObj = new XmlDocument();
            // Throws XmlException if the text is not well-formed XML.
            cfdObj.LoadXml(cfd);

            this.Initialize(cfdObj, version);
        }
        /// <summary>
        /// Crea una nuova istanza di CFD.
        /// </summary>
        /// <param name="cfd">L'oggetto XmlDocument contenente i dati del CFD.</param>
        /// <param name="version">La versione del CFD.</param>
        public CfdParser(System.Xml.XmlDocument cfd, CfdVersionEnum version = CfdVersionEnum.Cfd32)
        {
            this.Initialize(cfd, version);
        }

        /// <summary>
        /// Inizializza l'elemento CFD.
        /// </summary>
        /// <param name="cfd">L'oggetto XmlDocument contenente i dati del CFD.</param>
        /// <param name="version">La versione del CFD.</param>
        public void Initialize(System.Xml.XmlDocument cfd, CfdVersionEnum version = CfdVersionEnum.Cfd32)
        {
            this.xmlManager = new XmlNamespaceManager(cfd.NameTable);

            // Cfd32 elements are qualified by the "cfdi" prefix, so its namespace must be
            // registered for the XPath queries; Cfd22 queries use unprefixed names.
            if (version == CfdVersionEnum.Cfd32)
            {
                this.prefix = "cfdi:";
                // Matches on the literal qualified name "cfdi:Comprobante"; a document using
                // another prefix gives null here and the next line throws.
                XmlElement comprobanteNode = cfd["cfdi:Comprobante"];
                xmlManager.AddNamespace(comprobanteNode.Prefix, comprobanteNode.NamespaceURI);
            }
            else
            {
                this.prefix = "";
            }

            this.Cfd = cfd;
            this.Version = version;
        }

        /// <summary>
        /// Restituisce il folio del comprobante.
        /// </summary>
        /// <returns>Il fOlio del comprobante.</returns>
        public string GetFolio()
        {
            // Throws NullReferenceException when the attribute is absent; the attribute name is
            // lower-case "folio" and case-sensitive.
            return Cfd.SelectSingleNode("/" + this.prefix + "Comprobante/@folio", xmlManager).Value;
        }
        /// <summary>
        /// Restituisce la serie del comprobante.
        /// </summary>
        /// <returns>La serie del comprobante.</returns>
        public string GetSerie()
        {
            // Same rule as GetFolio: a missing lower-case "serie" attribute throws.
            return Cfd.SelectSingleNode("/" + this.prefix + "Comprobante/@serie", xmlManager).Value;
        }
        /// <summary>
        /// Restituisce una lista complessiva dei concetpt comprati con il comproban.
        /// </summary>
        /// <returns>Una lista di tutti i concept comprati nel comprobante comprato.</returns>
        public XmlNodeList GetConcepts()
        {
            // Returns an empty list, not null, when there are no Concepto elements.
            return Cfd.SelectNodes("/" + this.prefix + "Comprobante/" + this.prefix + "Conceptos/" + this.prefix + "Concepto", xmlManager);
        }
    }
}
