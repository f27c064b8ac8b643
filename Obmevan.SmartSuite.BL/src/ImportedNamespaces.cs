// Namespaces that files here import but that hold no types.
namespace Obmevan.RiskAssessmentLogic.Tasks { }
namespace Obmevan.SmartSuite.Core.Entities.Settings { }
