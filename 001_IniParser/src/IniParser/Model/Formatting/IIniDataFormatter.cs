/*
 * Turns parsed IniData back into INI text and carries a parser configuration.
 */
using IniParser.Model.Configuration;

namespace IniParser.Model.Formatting
{
    public interface IIniDataFormatter
    {
        string IniDataToString(IniData iniData);

        IIniParserConfiguration Configuration { get; set; }
    }
}
