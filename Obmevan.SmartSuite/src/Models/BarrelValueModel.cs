/*
 * Holds one record read from XML attributes. Id parses BarrelId as a number, and ToString returns
 * Text so lists show that text.
 */
using System.Xml.Serialization;

namespace Obmevan.SmartSuite.Models
{
    public class BarrelValueModel
	{
		[XmlAttribute]
		public string TableId { get; set; }

		[XmlAttribute]
		public string BarrelId { get; set; }

		[XmlAttribute]
		public string Text { get; set; }

		[XmlAttribute]
		public int CalculationValue { get; set; }

		[XmlAttribute]
		public string TableForCalculation { get; set; }

		[XmlAttribute]
		public int DatabaseValue { get; set; }

		public int Id
		{
			get
			{
				var id = 0;
				// If BarrelId is null or not an integer, TryParse leaves id at 0. For example,
				// "12" gives 12, while "A7" gives 0.
				int.TryParse(BarrelId, out id);
				return id;
			}
		}

		public override string ToString()
		{
			return Text;
		}
	}


}
