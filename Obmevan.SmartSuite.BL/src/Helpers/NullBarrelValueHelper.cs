using System.Collections.Generic;
using System.Linq;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;

namespace Obmevan.SmartSuite.BL.Helpers
{
    /// <summary>
    /// Replaces a barrel value that its risk parameter does not hold (a value the server left
    /// empty) with the parameter's "unknown" value, or its lowest one when it has none. A value is
    /// kept when the parameter is missing.
    /// </summary>
    public class NullBarrelValueHelper
    {
        private readonly List<RiskParameter> _riskParameters;

        public NullBarrelValueHelper(List<RiskParameter> riskParameters)
        {
            _riskParameters = riskParameters ?? new List<RiskParameter>();
        }

        public int ResolveVolatility(int value) => Resolve("Volatility", value);

        public int ResolveDustiness(int value) => Resolve("Dustiness", value);

        public int ResolveFrequencyDaily(int value) => Resolve("Scale of use days", value);

        public int ResolveFrequencyHour(int value) => Resolve("Scale of use hours", value);

        /// <summary>
        /// Solids use the solid scale, everything else the liquid one.
        /// </summary>
        public int ResolveScale(int value, string physicalState) =>
            Resolve(physicalState == "solid" ? "Scale (Solid)" : "Scale (Liquid)", value);

        private int Resolve(string parameterName, int value)
        {
            var values = _riskParameters.FirstOrDefault(x => x.Name == parameterName)?.Values?.ToList();
            if (values == null || values.Count == 0 || values.Any(x => x.Value == value))
            {
                return value;
            }

            return (values.FirstOrDefault(x => x.Name == "unknown") ?? values.OrderBy(x => x.Value).First()).Value;
        }
    }
}
