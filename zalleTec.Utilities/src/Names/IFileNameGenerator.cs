/*
 * Contract for a configurable file-name generator covering date stamping, base name and extension,
 * a stepped zero-padded counter, and name generation with an optional existence check.
 */
using System;
using System.Collections.Generic;

namespace zalleTec.Utilities.Names
{
    public interface IFileNameGenerator
    {
        bool StampDate { get; set; }
        string DateStampFormat { get; set; }
        string DateStampSeparator { get; set; }

        string ContainerDir { get; set; }
        string BaseName { get; set; }
        string Extension { get; set; }

        int InitialSequenceValue { get; set; }
        int? CurrentSequenceValue { get; set; }
        int SequenceStep { get; set; }
        int SequenceMinLength { get; set; }

        bool AutoRestartSequence { get; set; }
        bool IncludeSequencelessFileName { get; set; }

        string SequenceSeparator { get; set; }

        string FormattedSequence { get; }
        string FileNameFormat { get; set; }

        void RestartSequence();

        void SetPrototypePath(string value);

        /// <summary>
        /// In FileNameGenerator a null date means the current time and a null format means
        /// FileNameFormat.
        /// </summary>
        string GenerateName(
            DateTime? dateToStamp = null,
            EnsureEnum ensure = EnsureEnum.Nothing,
            string format = null);

        /// <summary>
        /// Lists the existing files whose names are generated from the given prototype path.
        /// </summary>
        IList<string> GetFilesSequence(string baseFilePath);
    }
}
