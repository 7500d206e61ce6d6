/*
 * Builds file paths from a token format by filling in a date stamp, base name, zero-padded counter
 * and extension, then joining the result onto ContainerDir. SetPrototypePath splits a sample path
 * into those parts. Setting BaseName marks the next name as sequenceless and, with
 * AutoRestartSequence, rewinds the counter. GenerateName decides whether the sequence appears and
 * passes the work to DoGenerateName. DoGenerateName formats the name, advances the counter
 * whenever the sequence was used and, on request, retries until the path is free. GetFilesSequence
 * replays that generation to list existing files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace zalleTec.Utilities.Names
{
    /// <summary>
    /// Specifica il modo in cui devono essere trattate le direcory qualora un file con il nome generato esista già nei
    /// path di destinazione
    /// </summary>
    public enum EnsureEnum
    {
        /// <summary>
        /// FileDoNotExists makes DoGenerateName keep generating with the sequence until neither a
        /// file nor a directory has that path; Nothing returns the first name without touching the
        /// disk.
        /// </summary>
        FileDoNotExists,
        Nothing
    }

    public class FileNameGenerator : IFileNameGenerator
    {
        /// <summary>
        /// DoGenerateName maps the date, date separator, base name, sequence separator, sequence
        /// and extension tokens to String.Format indices 0 to 5, in that order.
        /// </summary>
        public const string DATE_WILDCARD = "{date}";

        public const string DATE_SEPARATOR_WILDCARD = "{date_sep}";

        public const string SEQUENCE_WILDCARD = "{sequence}";

        public const string SEQUENCE_SEPARATOR_WILDCARD = "{sequence_sep}";

        public const string BASE_NAME_WILDCARD = "{base_name}";

        public const string EXTENSION_WILDCARD = "{extension}";

        public const string FORMAT_ORIG_NAME = "{base_name}{sequence_sep}{sequence}{extension}";

        private string baseName;

        /// <summary>
        /// La prima generazione dopo ogni reset mantiene il nome senza sequenza
        /// </summary>
        protected bool isFirstGeneration;

        /// <summary>
        /// Null means the counter has not started or was restarted; reads then yield
        /// InitialSequenceValue, so a later change to that start value still applies.
        /// </summary>
        private int? currentSequenceValue = null;

        private string fileNameFormat;

        #region Public Props
        public bool StampDate
        {
            get;
            set;
        }
        public string DateStampFormat
        {
            get;
            set;
        }
        public string DateStampSeparator
        {
            get;
            set;
        }
        public string ContainerDir
        {
            get;
            set;
        }
        public string BaseName
        {
            get
            {
                return this.baseName;
            }
            set
            {
                this.baseName = value;
                this.isFirstGeneration = true;

                if (AutoRestartSequence)
                {
                    this.RestartSequence();
                }
            }
        }
        public string Extension
        {
            get;
            set;
        }
        public int InitialSequenceValue
        {
            get;
            set;
        }
        public int? CurrentSequenceValue
        {
            get
            {
                return currentSequenceValue ?? InitialSequenceValue;
            }
            set
            {
                this.currentSequenceValue = value;
            }
        }
        public int SequenceStep
        {
            get;
            set;
        }
        public int SequenceMinLength
        {
            get;
            set;
        }
        public bool AutoRestartSequence
        {
            get;
            set;
        }
        public bool IncludeSequencelessFileName
        {
            get;
            set;
        }
        public string SequenceSeparator
        {
            get;
            set;
        }
        public string FormattedSequence
        {
            get
            {
                // Pads the counter on the left with zeros, e.g. value 7 with SequenceMinLength 3
                // gives 007; longer values stay whole.
                return this.CurrentSequenceValue.ToString().PadLeft(this.SequenceMinLength, '0');
            }
        }
        public string FileNameFormat
        {
            get
            {
                return this.fileNameFormat;
            }
            set
            {
                // Stored lowercased and always made to contain {sequence}: {base_name}{extension}
                // becomes {base_name}{sequence}{extension}, otherwise the token is appended, so
                // retries produce differing names.
                this.fileNameFormat = value.ToLower();

                if (!this.fileNameFormat.Contains(SEQUENCE_WILDCARD))
                {
                    if (this.fileNameFormat.EndsWith(EXTENSION_WILDCARD))
                        this.fileNameFormat = this.fileNameFormat.Insert(this.fileNameFormat.Length - EXTENSION_WILDCARD.Length,
                            SEQUENCE_WILDCARD);
                    else
                        this.fileNameFormat += SEQUENCE_WILDCARD;
                }
            }
        }
        #endregion

        public FileNameGenerator()
        {
            this.StampDate = true;
            this.DateStampFormat = "yyyy-MM-dd_HH-mm-ss.FFFF";
            this.DateStampSeparator = ".";

            this.InitialSequenceValue = 1;
            this.CurrentSequenceValue = null;
            this.SequenceStep = 1;
            this.SequenceMinLength = 1;
            this.AutoRestartSequence = true;
            this.IncludeSequencelessFileName = true;
            this.SequenceSeparator = "-";

            //formato di generazione file: 
            //nomeData.(nome)-numeroSequenza.estensione
            this.FileNameFormat = String.Format("{0}{1}({2}){3}{4}{5}", DATE_WILDCARD, DATE_SEPARATOR_WILDCARD, 
                BASE_NAME_WILDCARD, SEQUENCE_SEPARATOR_WILDCARD, SEQUENCE_WILDCARD, EXTENSION_WILDCARD);
        }


        public void RestartSequence()
        {
            this.CurrentSequenceValue = null;
        }

        public void SetPrototypePath(string value)
        {
            // Any invalid path character is rejected before splitting; e.g. out/report.txt gives
            // Extension .txt, BaseName report (resetting the sequence state) and ContainerDir out.
            if (value.Any(c => Path.GetInvalidPathChars().Contains(c)))
                throw new Exception(String.Format("Invalid path: \"{0}\"", value));

            this.Extension = Path.GetExtension(value);
            this.BaseName = Path.GetFileNameWithoutExtension(value);
            this.ContainerDir = Path.GetDirectoryName(value);
        }

        public string GetPrototypePath()
        {
            if (this.ContainerDir == null || this.BaseName == null)
                return "";

            return Path.Combine(this.ContainerDir, this.BaseName + this.Extension);
        }

        public string GenerateName(DateTime? dateToStamp = null,
            EnsureEnum ensure = EnsureEnum.Nothing, string format = null)
        {
            format = format ?? this.FileNameFormat;

            // The sequence is left out only for the first name after a base name change, and only
            // when IncludeSequencelessFileName is set; a missing date defaults to the current
            // local time.
            string ret = DoGenerateName(
                dateToStamp.GetValueOrDefault(DateTime.Now),
                ensure,
                format,
                !this.IncludeSequencelessFileName || !this.isFirstGeneration
            );

            // Cleared once a name has been generated, so the second call always includes the
            // sequence.
            this.isFirstGeneration = false;

            return ret;
        }

        protected string DoGenerateName(DateTime dateToStamp, EnsureEnum ensure, string format, bool includeSequence)
        {
            // Lowercasing also lowercases any literal text in the format; after token replacement
            // the format goes through String.Format, so any other braces must be doubled.
            string fmt = format.ToLower();
            if (!this.StampDate)
                fmt = fmt.Replace(DATE_WILDCARD, "").Replace(DATE_SEPARATOR_WILDCARD, "");
            if (!includeSequence)
                fmt = fmt.Replace(SEQUENCE_WILDCARD, "").Replace(SEQUENCE_SEPARATOR_WILDCARD, "");
            
            fmt = fmt.Replace(DATE_WILDCARD, "{0}");
            fmt = fmt.Replace(DATE_SEPARATOR_WILDCARD, "{1}");
            fmt = fmt.Replace(BASE_NAME_WILDCARD, "{2}");
            fmt = fmt.Replace(SEQUENCE_SEPARATOR_WILDCARD, "{3}");
            fmt = fmt.Replace(SEQUENCE_WILDCARD, "{4}");
            fmt = fmt.Replace(EXTENSION_WILDCARD, "{5}");

            // With the defaults, base name report, extension .txt and counter 1, this yields
            // <stamp>.(report)-1.txt, or <stamp>.(report).txt when the sequence is excluded.
            string file = String.Format(fmt,
                dateToStamp.ToString(this.DateStampFormat),
                this.DateStampSeparator,
                this.BaseName,
                this.SequenceSeparator,
                this.FormattedSequence,
                this.Extension);

            // If every part came out empty, the bare counter becomes the name and counts as a
            // sequenced name, so the counter still advances.
            if (String.IsNullOrWhiteSpace(file))
            {
                includeSequence = true;
                file = this.FormattedSequence;
            }

            // ContainerDir must be non-null here, as Path.Combine throws on null; an empty one
            // leaves the name relative.
            file = Path.Combine(this.ContainerDir, file);

            if (includeSequence)
            {
                // The counter advances after use, so the returned name carries the value from
                // before the step.
                this.CurrentSequenceValue = this.CurrentSequenceValue + this.SequenceStep;
            }

            if (ensure == EnsureEnum.FileDoNotExists)
            {
                // Each retry keeps the same date stamp, forces the sequence in and advances the
                // counter; with StampDate off, (report).txt moves on to (report)-1.txt, then
                // (report)-2.txt.
                while (File.Exists(file) || Directory.Exists(file))
                //se esiste un file con quel nome allora generiamone un altro
                {
                    file = DoGenerateName(dateToStamp, EnsureEnum.Nothing, format, true);
                }
            }

            return file;
        }

        public IList<string> GetFilesSequence(string prototype)
        {
            IList<string> files = new List<string>();

            string protoPath = this.GetPrototypePath();
            this.SetPrototypePath(prototype);
            string curr;
            // SetPrototypePath resets the sequenceless flag and possibly the counter. Generated
            // names are then collected in order until one is not an existing file; the generator
            // keeps the new prototype and counter afterwards.
            while (File.Exists(curr = this.GenerateName()))
            {
                files.Add(curr);
            }

            return files;
        }
    }
}
