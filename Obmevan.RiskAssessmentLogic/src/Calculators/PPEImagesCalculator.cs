/*
 * Turns an assessment's PPE image ids into the list to show and drops some ids for high control
 * levels or small scales of use. Null input images give null, and domestic use gives an empty
 * list.
 */
using System;
using System.Collections.Generic;
using Obmevan.RiskAssessmentLogic.Entities;

namespace Obmevan.RiskAssessmentLogic.Calculators
{
	public class PPEImagesCalculator
	{
		private readonly List<int> _ppeImagesIdForControlLogic = new List<int>() { 1, 2, 3, 8, 12 };
		private readonly List<int> _ppeImagesIdForScaleOfUse = new List<int>() { 3 };
		private readonly List<string> _scaleOfUseValuesToRemovePPE = new List<string>()
			{"millilitres", "microlitres", "grams", "micrograms"};

		public List<int> CalculatePPEImages(RiskAssessmentForCalculationData data)
		{
			if (data.PPEImages == null)
				return null;

			if (data.DomesticUse == true)
				return new List<int>();

			var ppeImages = new List<int>(data.PPEImages);

			// Runs before task images are added, so those never lose ids here; a null ControlLevel
			// skips this step.
			if (data.ControlLevel >= 3)
				ppeImages.RemoveAll(x => _ppeImagesIdForControlLogic.Contains(x));

			if (data.TaskPPEImages != null)
				ppeImages.AddRange(data.TaskPPEImages);

			// Null levels count as 0 and the text match is case-sensitive. ControlLevel 4,
			// RiskRating 2 and "grams" remove id 3, even when it came from the task images.
			if (data.ControlLevel.GetValueOrDefault() > data.RiskRating.GetValueOrDefault() &&
			    _scaleOfUseValuesToRemovePPE.Contains(data.ScaleOfUseText))
				ppeImages.RemoveAll(x => _ppeImagesIdForScaleOfUse.Contains(x));

			return ppeImages;
		}
	}
}
