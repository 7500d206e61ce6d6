/*
 * Tests customer-specific processors. Each test registers one processor with Reg, drops an input
 * in that processor's format, and asserts on the stamps, the stamped XML, the parts written back
 * to env.In, the originals and error stores, and the log. Splitter tests read the parts a splitter
 * leaves in env.In directly, or pass them on through Feed to be stamped. Inm builds the wide
 * positional CSV that the inm processor reads, and the templates below supply invoice and payroll
 * blocks that the split settings cut apart.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using zalleTec.Connector;

namespace zalleTec.Tests
{
    public class CustomerProcessorsPart1Tests
    {
        /// <summary>
        /// Three header/row blocks: serie and folio ({0}), the receptor, and two concepts.
        /// </summary>
        const string Invoice = "Serie,folio_interno,MetodoPago,Moneda\nA,{0},PUE,MXN\nrfc,Nombre\nXEXX010101000,Cliente\n" +
            "Cantidad,Descripcion,ValorUnitario\n1,Tornillo,100.00\n2,Tuerca,50.00\n";
        /// <summary>
        /// {0} is both the folio and NumEmpleado, so the employee number can be matched in part
        /// names and complement rows. The second perception row carries a key-53 deduction with
        /// negative amounts.
        /// </summary>
        const string Payroll = "Serie,folio_interno\nN,{0}\nNumEmpleado,rfc,nombre\n{0},XEXX010101000,Empleado\n" +
            "Cantidad,Descripcion,ValorUnitario\n1,Nomina,1500.00\n" +
            "TipoPercepcion,ClavePercepcion,ImporteGravadoPercepcion,column1,TipoDeduccion,ClaveDeduccion,ImporteGravadoDeduccion,ImporteExentoDeduccion,column2\n" +
            "P-001,001,1000.00,,D-002,002,100.00,,\nP-019,019,500.00,,D-053,53,-50.00,-5.00,\n";
        /// <summary>
        /// A new part starts at each line matching ^Serie,; {0} is the extension of the parts, and
        /// {1} adds further properties.
        /// </summary>
        const string Split = "<Ajustes><Propiedad nombre=\"SplitRegex\">^Serie,</Propiedad><Propiedad nombre=\"OutputExtension\">{0}</Propiedad>{1}</Ajustes>";
        /// <summary>
        /// The complement file is the input's base name plus this suffix; for example, p.tnd reads
        /// p_exe.ignoreme.
        /// </summary>
        const string Complement = "<Propiedad nombre=\"ComplementSuffix\">_exe.ignoreme</Propiedad>";

        /// <summary>
        /// Registers the standard CSV and ignore-file processors ahead of the processor under test.
        /// The regExp attribute is left out when null, so Reg("x", null) yields &lt;Procesador
        /// id="x"&gt;&lt;/Procesador&gt; after the two standard entries.
        /// </summary>
        static string Reg(string id, string regExp, string ajustes = "")
        {
            return "<Procesador id=\"standard-cfdf-csv\" /><Procesador id=\"standard-ignorenfile-processor\" /><Procesador id=\"" + id + "\"" +
                (regExp == null ? "" : " regExp=\"" + regExp + "\"") + ">" + ajustes + "</Procesador>";
        }

        /// <summary>Hands the parts a splitter wrote to the facade, as the monitor does when they appear.</summary>
        static void Feed(TestEnv env, string pattern)
        {
            foreach (var f in Directory.GetFiles(env.In, pattern))
            {
                new ProcessorFacade_TS().ProcessFile(f, DateTime.Now, ProcessorContext.Invoice);
                // Waits until processing has moved the part away, so the parts are handled one at
                // a time.
                TestEnv.WaitFor(() => !File.Exists(f));
            }
        }

        /// <summary>
        /// Each '|'-separated group is "offset=title=v1;v2;...". It puts the title in header column
        /// offset and the values from data column offset onward; for example,
        /// "19=Percepciones=1500;0" fills columns 19 and 20. Unset columns join as empty fields,
        /// and values running past column 70 make CopyTo throw.
        /// </summary>
        static string Inm(string groups)
        {
            var h = new string[71]; var d = new string[71];
            foreach (var g in groups.Split('|'))
            {
                var p = g.Split('=');
                h[int.Parse(p[0])] = p[1];
                p[2].Split(';').CopyTo(d, int.Parse(p[0]));
            }
            return string.Join(",", h) + "\nsub\n" + string.Join(",", d) + "\n";
        }

        [Fact]
        public void RawCsv_IsSentWholeAndStampedWithItsAccents()
        {
            using (var env = new TestEnv(Reg("standard-raw-csv", null)))
            {
                // The accented name must survive reading and stamping unchanged.
                env.Drop("f.raw", string.Format(Invoice, 7).Replace("Cliente", "José Peña"));
                Assert.Equal("A-7", Assert.Single(env.Service.Stamps).SerieFolio);
                Assert.Contains("Nombre=\"José Peña\"", File.ReadAllText(Assert.Single(env.Files(env.Out), f => f.EndsWith(".xml"))));
            }
        }

        /// <summary>
        /// Perception blocks sit at columns 56 and 61, five columns each, and the empty deduction
        /// block sits at 66. The receptor group at 42 supplies NumEmpleado 5.
        /// </summary>
        const string InmGroups = "0=Datos del Concepto=2;Nomina|2=Datos del Recibo=N;5;;;MXN;;NA;06600;;;;;;1500;0;0;;1500|" +
            "19=Percepciones=1500;0|21=Deducciones=0;0|23=Datos de la Nómina=B55;CURP;;2026-12-15;;;15|42=Datos del Receptor=5;XEXX010101000;Ana|" +
            "46=Domicilio=Calle|56=Percepción=001;P001;Sueldo;1000;0|61=Percepción=019;P019;Extra;500;0|66=Deducción=;;;;";

        [Fact]
        public void InmCsv_ReadsEveryPerceptionBlockAtItsOffset()
        {
            // A setting that is not a property of the processor goes into the request as it is.
            using (var env = new TestEnv(Reg("standard-inm-csv-processor", null, "<Ajustes><Propiedad nombre=\"getPdf\">0</Propiedad></Ajustes>")))
            {
                env.Drop("n.inm", Inm(InmGroups));
                var xml = File.ReadAllText(Assert.Single(env.Files(env.Out)));
                Assert.Contains("Clave=\"P019\"", xml);
                Assert.Contains("NumEmpleado=\"5\"", xml);
            }
        }

        [Fact]
        public void OneLineCsvSplitter_WritesOnePayrollRequestPerRecord()
        {
            using (var env = new TestEnv(Reg("standard-one-line-csv-splitter", @"(?i).*\.olc$")))
            {
                // The first record fills only Clave1 and the second only Clave3.
                env.Drop("n.olc", "rfc,NumEmpleado,Clave1,Clave3\nXEXX010101000,1,P1,\nXEXX010101000,2,,P3\n");
                var parts = env.Files(env.In).OrderBy(f => f).Select(f => JObject.Parse(File.ReadAllText(f))).ToList();
                Assert.Equal(new[] { "1", "2" }, parts.Select(p => (string)p["nomina"]["NumEmpleado"]));
                // Numbered headers are renumbered over the values present: Clave3 alone becomes Clave1.
                Assert.Equal("P3", (string)parts[1]["nomina"]["Clave1"]);
                Assert.Contains("-1|", env.LogText());
            }
        }

        [Fact]
        public void OneLineSplitter_RepeatsTheHeaderInEveryPart()
        {
            // ^XEXX starts a part at every data row, and ^rfc, marks the header line that is
            // copied into each part.
            var ajustes = "<Ajustes><Propiedad nombre=\"SplitRegex\">^XEXX</Propiedad><Propiedad nombre=\"headerRegex\">^rfc,</Propiedad>" +
                "<Propiedad nombre=\"OutputExtension\">.olc</Propiedad></Ajustes>";
            using (var env = new TestEnv(Reg("one-line-splitter", @"(?i).*\.ols$", ajustes)))
            {
                env.Drop("l.ols", "rfc,NumEmpleado\nXEXX010101000,1\nXEXX010101000,2\n");
                // A byte order mark is stripped before the header check.
                Assert.All(env.Files(env.In), f => Assert.StartsWith("rfc,NumEmpleado", File.ReadAllText(f).TrimStart('\uFEFF')));
                Assert.Equal(2, env.Files(env.In).Length);
            }
        }

        [Fact]
        public void FileSplitter_PartsAreStampedOnTheirOwn()
        {
            using (var env = new TestEnv(Reg("file-splitter", null, string.Format(Split, ".csv", ""))))
            {
                // Two invoice blocks in one file, so ^Serie, cuts them into two .csv parts.
                env.Drop("lote.txt", string.Format(Invoice, 1) + string.Format(Invoice, 2));
                Feed(env, "*.csv");
                Assert.Equal(new[] { "1", "2" }, env.Service.Stamps.Select(s => s.Folio).OrderBy(f => f));
                // The originals hold lote.txt and its two parts.
                Assert.Equal(3, env.Files(env.Orig).Length);
            }
        }

        [Theory]
        [InlineData("tressnodetails-splitter", "p.tnd", null, null)]
        [InlineData("valnevan-splitter", "p.inkt", "10.00", "5.00")]
        public void PayrollSplitters_WriteOneRequestPerEmployeeWithTheComplement(string id, string file, string exempt, string subsidyExempt)
        {
            using (var env = new TestEnv(Reg(id, null, string.Format(Split, ".json", Complement))))
            {
                // The complement gives employee 21 an exempt amount of 10.00.
                File.WriteAllText(Path.Combine(env.In, "p_exe.ignoreme"), "NumEmpleado,ImporteExentoPercepcion\n21,10.00\n");
                env.Drop(file, string.Format(Payroll, 21) + string.Format(Payroll, 22));
                // Part names carry the part index and the employee number, as in _p1_n21.
                var part = JObject.Parse(File.ReadAllText(Assert.Single(env.Files(env.In), f => f.Contains("_p1_n21"))));
                Assert.Single(env.Files(env.In), f => f.Contains("_p2_n22"));
                // The expected values differ per splitter: tressnodetails leaves the exempt
                // amounts out (null), while valnevan sends 10.00 from the complement and 5.00 for
                // the key-53 row, whose -5.00 arrives without its sign.
                Assert.Equal(exempt, (string)part.SelectToken("nomina.percepciones[0].ImporteExentoPercepcion"));
                // The key-53 deduction becomes a perception that keeps its exempt amount.
                Assert.Equal(subsidyExempt, (string)part.SelectToken("nomina.percepciones[2].ImporteExentoPercepcion"));
                Assert.Contains(env.Files(env.Orig), f => f.EndsWith("p_exe.ignoreme"));
                // A group that fails is skipped alone: the next employee's group is still written.
                File.WriteAllText(Path.Combine(env.In, "q_exe.ignoreme"), "NumEmpleado,ImporteExentoPercepcion\n");
                // Employee 23's key-53 row loses its -50.00 amount, and the complement is
                // header-only.
                env.Drop("q" + Path.GetExtension(file), string.Format(Payroll, 23).Replace("-50.00,", ",") + string.Format(Payroll, 24));
                Assert.Single(env.Files(env.In), f => f.Contains("q_p2_n24"));
            }
        }

        [Theory]
        [InlineData("standard-inm-csv-processor", "b.inm", null, "Domicilio", "Direccion")]
        [InlineData("standard-one-line-csv-splitter", "b.csv", null, "rfc,NumEmpleado", "rfc,rfc")]
        [InlineData("tressnodetails-splitter", "b.tnd", ".json", "", "")]
        public void MalformedInput_GoesToTheErrorStore(string id, string file, string ext, string from, string to)
        {
            // Only the tressnodetails case has an extension and therefore gets the split and
            // complement settings; the other two run with no settings.
            using (var env = new TestEnv(Reg(id, null, ext == null ? "" : string.Format(Split, ext, Complement))))
            {
                // The complement row has no comma. Only the tressnodetails case reads this file,
                // and its input is left unchanged so that this row is the fault.
                File.WriteAllText(Path.Combine(env.In, "b_exe.ignoreme"), "NumEmpleado,Importe\nsin_coma\n");
                var content = file.EndsWith(".inm") ? Inm(InmGroups) : file.EndsWith(".csv") ? "rfc,NumEmpleado\nXEXX010101000,1\n" : string.Format(Payroll, 1);
                // The inm case renames the Domicilio group, and the CSV case turns its header into
                // a duplicate rfc,rfc.
                env.Drop(file, from == "" ? content : content.Replace(from, to));
                Assert.Single(env.Files(env.Err));
                Assert.Contains("InvoiceFormatException", env.LogText());
            }
        }
    }
}
