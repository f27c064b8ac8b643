/*
 * Declares conversions that take and return strings, for specific gravity, CAS number settings and
 * temperature points, plus numeric helpers for molar proportion and total amount.
 */
using System;
using System.Collections.Generic;

namespace Obmevan.SMA.Core.Interfaces.Ugd
{
    public interface IUgdCalculationManager
    {
        string CalculateSpecificGravity(string value, string conversionType);
        string CalculateCasNumberSettings(string value, string conversionType);
        string CalculateTemperaturePoint(string value, string conversionType);
        double CalculateMolarProportion(double amount, double molarWeight, double totalAmount);
        /// <summary>
        /// Each ingredient is a pair of doubles. The specific gravity may be null.
        /// </summary>
        double CalculateTotalAmount(double? balancedSpecGravity, List<Tuple<double, double>> ingredients);
        void SetAppropriateData(string[] baseUgdConversions, string invalidValue, string valueProperty, string none, string notAvail, string value);
    }
}
