/*
 * Settings an INI parser reads: section, comment and assignment characters and patterns, how
 * duplicate keys, duplicate sections and keys outside a section are treated, and whether bad lines
 * are skipped or throw.
 */
using System;
using System.Text.RegularExpressions;

namespace IniParser.Model.Configuration
{
    public interface IIniParserConfiguration : ICloneable
    {
        bool AllowDuplicateKeys { get; set; }

        bool AllowDuplicateSections { get; set; }

        bool AllowKeysWithoutSection { get; set; }

        string AssigmentSpacer { get; set; }

        Regex CommentRegex { get; set; }

        [Obsolete("Please use the CommentString property")]
        char CommentChar { get; set; }

        string CommentString { get; set; }

        char KeyValueAssigmentChar { get; set; }

        bool OverrideDuplicateKeys { get; set; }

        char SectionEndChar { get; set; }

        Regex SectionRegex { get; set; }

        char SectionStartChar { get; set; }

        bool SkipInvalidLines { get; set; }

        bool ThrowExceptionsOnError { get; set; }

        /// <summary>
        /// Hides ICloneable.Clone with a typed copy; implementers still supply the object-returning
        /// one.
        /// </summary>
        new IIniParserConfiguration Clone();
    }
}
