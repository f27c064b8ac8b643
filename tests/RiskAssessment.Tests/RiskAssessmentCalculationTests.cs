/*
 * Check RiskAssessmentCalculationManager.Calculate on a manager built from small, fixed data. That
 * data is two risk codes, two hazard codes, four risk tables whose cells encode their own indices,
 * six barrels whose values equal their keys, and two saved controls. Each test starts from Liquid,
 * or from LowRisk where it needs a low base, changes one or two inputs, and checks the hazard
 * rating, risk rating, PPE images or adopted control level that result. Each table adds a
 * different offset, so the expected risk rating also shows which table the manager used.
 */
using System.Collections.Generic;
using System.Linq;
using Obmevan.RiskAssessmentLogic;
using Obmevan.RiskAssessmentLogic.Entities;
using Obmevan.RiskAssessmentLogic.Enums;
using Xunit;

namespace RiskAssessment.Tests
{
	public class RiskAssessmentCalculationTests
	{
		// Table cell value = 10*scale + 5*stateValue + frequency + hazard, so each index is visible in the result.
		private static byte[][][][] Table(int offset) =>
			Enumerable.Range(0, 3).Select(s => Enumerable.Range(0, 3).Select(v => Enumerable.Range(0, 5).Select(f =>
				Enumerable.Range(0, 5).Select(h => (byte)(offset + 10 * s + 5 * v + f + h)).ToArray()).ToArray()).ToArray()).ToArray();

		/// <summary>
		/// Keys "0" to "4" map to values whose database and calculation values both equal the key,
		/// so either one gives the index. TableForCalculation marks every barrel as liquid except
		/// Dustiness, which is solid.
		/// </summary>
		private static Barrel Barrel(string name, string table = "liquid") => new Barrel
		{
			Name = name,
			Values = Enumerable.Range(0, 5).ToDictionary(i => i.ToString(),
				i => new BarrelValue { DatabaseValue = i, CalculationValue = i, TableForCalculation = table })
		};

		private static RiskAssessmentCodeModel Code(string code, int hazard) => new RiskAssessmentCodeModel { Code = code, Text = code, Hazard = hazard };

		/// <summary>
		/// Offsets 0, 60, 120 and 180 keep the four tables apart. The largest cell of a table is
		/// offset + 10*2 + 5*2 + 4 + 4 = offset + 38, which stays below the next offset.
		/// </summary>
		private static RiskAssessmentCalculationManager Manager()
		{
			var manager = new RiskAssessmentCalculationManager();
			// Control 1 is predefined at level 1 and control 7 is user-defined at level 4. The
			// control tests pick one by id.
			manager.Initialize(new RiskAssessmentCalculationManagerInitData
			{
				Codes = new Dictionary<string, Dictionary<string, RiskAssessmentCodeModel>>
				{
					["Risk"] = new[] { Code("R36", 2), Code("R37", 3) }.ToDictionary(x => x.Code),
					["Hazard"] = new[] { Code("H300", 5), Code("H315", 1) }.ToDictionary(x => x.Code)
				},
				RiskTableForLiquidChemicalCalculationTable = Table(0),
				RiskTableForSolidChemicalCalculationTable = Table(60),
				UserDefinedRiskTableForLiquidChemicalCalculationTable = Table(120),
				UserDefinedRiskTableForSolidChemicalCalculationTable = Table(180),
				Barrels = new[]
				{
					Barrel("Volatility"), Barrel("Dustiness", "solid"), Barrel("Scale (Solid)"), Barrel("Scale (Liquid)"),
					Barrel("Scale of use hours"), Barrel("Scale of use days")
				}.ToDictionary(x => x.Name),
				SavedControls = new[]
				{
					new RiskControl { Id = 1, Level = 1, Type = ControlType.Predefined },
					new RiskControl { Id = 7, Level = 4, Type = ControlType.UserDefined }
				}
			});
			return manager;
		}

		/// <summary>
		/// A complete liquid case with an MSDS and gold data forced, so the hazard rating comes
		/// from the risk codes.
		/// </summary>
		private static RiskAssessmentForCalculationData Liquid() => new RiskAssessmentForCalculationData
		{
			MsdsId = 1,
			DataUsageMode = VgdOption.ForceGold,
			RiskCodes = new List<string> { "R36/37" },
			HazardCodes = new List<string> { "H300" },
			State = "liquid",
			Volatility = 1,
			VolatilityText = "medium",
			ScaleOfUse = 2,
			ScaleOfUseText = "litres",
			FrequencyOfUseDaysBarrel = 4,
			FrequencyOfUseHoursBarrel = 4,
			Controls = new List<int>(),
			PPEImages = new List<int> { 1, 3, 5 },
			TaskPPEImages = new List<int> { 9 }
		};

		// Liquid table [0][0][0][hazard 2] = 2.
		private static RiskAssessmentForCalculationData LowRisk()
		{
			var data = Liquid();
			data.ScaleOfUse = 0;
			data.Volatility = 0;
			return data;
		}

		[Fact]
		public void Calculate_GivesHazardRiskRespiratoryProtectionAndPpe()
		{
			var result = Manager().Calculate(Liquid());

			// R36/37 -> R37 severity 3 -> internal 2 -> user 3.
			Assert.Equal(3, result.HazardRating);
			// Liquid table [scale 2][volatility 1][frequency 1 - 1][hazard 2].
			Assert.Equal(10 * 2 + 5 * 1 + 0 + 2, result.RiskRating);
			Assert.Equal(10, result.RespiratoryProtection);
			Assert.Equal("liquid", result.PhysicalState);
			// The MSDS images come first, followed by the task's images.
			Assert.Equal(new[] { 1, 3, 5, 9 }, result.PPEImages);
			// No control ids are given, so no control level is adopted.
			Assert.Null(result.AdoptedControlLevel);
		}

		/// <summary>
		/// A rating of 3 comes from R37 in the risk codes and 5 from H300 in the hazard codes. The
		/// Force modes pick their source outright, the Prefer modes fall back to the other source
		/// when their own data is missing, and UGD data selects the hazard codes even under
		/// ForceGold.
		/// </summary>
		[Theory]
		[InlineData(VgdOption.ForceGold, true, false, false, 3)]
		[InlineData(VgdOption.ForceVGD, true, false, false, 5)]
		[InlineData(VgdOption.PreferGold, true, false, false, 3)]
		[InlineData(VgdOption.PreferGold, false, false, false, 5)]
		[InlineData(VgdOption.PreferVGD, false, true, false, 5)]
		[InlineData(VgdOption.PreferVGD, false, false, false, 3)]
		[InlineData(VgdOption.ForceGold, false, false, true, 5)]
		public void HazardRating_ComesFromRiskOrHazardCodesByUsageMode(VgdOption mode, bool gold, bool vgd, bool ugd, int expected)
		{
			var data = Liquid();
			data.DataUsageMode = mode;
			data.HasGoldDataAvailable = gold;
			data.HasVgdDataAvailable = vgd;
			data.HasUgdDataAvailable = ugd;

			Assert.Equal(expected, Manager().Calculate(data).HazardRating);
		}

		[Fact]
		public void HazardRating_NoMsdsAndNoScoringCodes()
		{
			var noMsds = Liquid();
			noMsds.MsdsId = null;
			var none = Liquid();
			none.RiskCodes = new List<string> { "R99" };

			var withoutMsds = Manager().Calculate(noMsds);
			var withoutCodes = Manager().Calculate(none);

			// Without an MSDS, both ratings are -1 and the respiratory protection is 0. A risk
			// code with no entry in Codes scores hazard 0 and risk N.
			Assert.Equal(-1, withoutMsds.HazardRating);
			Assert.Equal(-1, withoutMsds.RiskRating);
			Assert.Equal(0, withoutMsds.RespiratoryProtection);
			Assert.Equal(0, withoutCodes.HazardRating);
			Assert.Equal((int)RiskAssessmentRiskRatingEnum.N, withoutCodes.RiskRating);
		}

		[Theory]
		[InlineData(7, 4, 0)]
		[InlineData(1, 1, 2)]
		public void Controls_LowerRiskOnlyWhenALevelReachesIt(int controlId, int level, int expectedRisk)
		{
			// LowRisk's base risk is 2. Control 7 (level 4) lowers it to 0, while control 1 (level
			// 1) leaves it at 2, yet both report their own level as the adopted one.
			var data = LowRisk();
			data.Controls = new List<int> { controlId };

			var result = Manager().Calculate(data);

			Assert.Equal(level, result.AdoptedControlLevel);
			Assert.Equal(expectedRisk, result.RiskRating);
		}

		[Fact]
		public void DomesticUse_ResetsRiskAndClearsPpe()
		{
			var data = Liquid();
			data.DomesticUse = true;

			var result = Manager().Calculate(data);

			// Domestic use gives risk 0, although Liquid otherwise scores 10*2 + 5 + 0 + 2 = 27,
			// and it leaves no PPE images.
			Assert.Equal(0, result.RiskRating);
			Assert.Empty(result.PPEImages);
		}

		[Theory]
		[InlineData("grams", new[] { 5 })]
		[InlineData("litres", new[] { 5, 3 })]
		public void PpeImages_HighControlRemovesGenericImagesAndSmallScaleDropsImage3(string scale, int[] expected)
		{
			// Control 7 (level 4) removes images 1, 2, 8 and 12. With "grams", image 3 goes as
			// well; with "litres" it stays and comes after 5.
			var data = LowRisk();
			data.PPEImages = new List<int> { 1, 2, 3, 5, 8, 12 };
			data.TaskPPEImages = new List<int> { 3 };
			data.Controls = new List<int> { 7 };
			data.ScaleOfUseText = scale;

			Assert.Equal(expected, Manager().Calculate(data).PPEImages);
		}

		[Fact]
		public void SolidState_UsesSolidTableAndUserDefinedTableByCalculationType()
		{
			var data = Liquid();
			data.State = "solid";
			data.Dustiness = 1;
			data.DustinessText = "crystal";
			data.CalculationType = RiskAssessmentCalculationTypeEnum.User_Defined;

			var result = Manager().Calculate(data);

			// Offset 180 marks the user-defined solid table. Dustiness 1 takes the index that
			// Volatility takes for liquids, giving 180 + 20 + 5 + 0 + 2 = 207.
			Assert.Equal(180 + 10 * 2 + 5 * 1 + 0 + 2, result.RiskRating);
			Assert.Equal("solid", result.PhysicalState);
		}
	}
}
