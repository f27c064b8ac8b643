// Stands for the ASCII protocol SDK's parameter formatting and reply-line helpers.
using System.Collections.Generic;

namespace TechnologySolutions.Rfid.AsciiProtocol.Parameters
{
    static class Parameter
    {
        public static IEnumerable<string> Flag(string name, bool isSet) =>
            isSet ? new[] { "-" + name } : new string[0];

        public static IEnumerable<string> Switch(string name, TriState value) =>
            value == TriState.NotSpecified ? new string[0] : new[] { $"-{name} {(value == TriState.Yes ? "on" : "off")}" };

        public static IEnumerable<string> Value(string name, object value, bool isSet) =>
            isSet ? new[] { $"-{name} {value}" } : new string[0];
    }
}

namespace TechnologySolutions.Rfid.AsciiProtocol.Extensions
{
    static class ResponseLineExtensions
    {
        public static int? IntField(this IAsciiResponseLine line, string header) =>
            int.TryParse(line.Field(header), out var value) ? value : (int?)null;
    }
}
