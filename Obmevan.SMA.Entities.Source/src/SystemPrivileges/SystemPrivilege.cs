/*
 * Privilege codes: 107 members with distinct values from 0 to 111, leaving 6, 11, 15, 39 and 46
 * unused. Each member's EnumMember Value is its own number as text. A DataContractSerializer
 * therefore writes a privilege as that number string rather than its name, and reads "12" back as
 * AccessToRequest. The list is grouped rather than sorted, so find a code by its value and not by
 * its position. When adding a code, keep the Value string equal to the number.
 */
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.SystemPrivileges
{
	[DataContract]
	public enum SystemPrivilege
	{
		/// <summary>
		/// NotDefined (0) is the value of an uninitialised privilege. A number with no member here,
		/// such as 6, has no EnumMember text, so DataContractSerializer cannot write it.
		/// </summary>
		[EnumMember(Value="0")]
		NotDefined = 0,
		[EnumMember(Value="12")]
		AccessToRequest = 12,
		[EnumMember(Value="40")]
		ManageSystemSettings = 40,
		[EnumMember(Value="43")]
		OfflineArchive = 43,
		[EnumMember(Value="44")]
		OldExternalLinks = 44,
		[EnumMember(Value="45")]
		ReportGenerator = 45,
		[EnumMember(Value="54")]
		StaticLinks = 54,
		[EnumMember(Value="55")]
		ToolbarRename = 55,
		[EnumMember(Value="56")]
		ToolbarSelectCountry = 56,
		[EnumMember(Value="57")]
		ToolbarSelectLanguage = 57,
		[EnumMember(Value="58")]
		ToolbarShowLabel = 58,
		[EnumMember(Value="59")]
		ToolbarShowMSDS = 59,
		[EnumMember(Value="60")]
		ToolbarShowMini = 60,
		/// <summary>
		/// FullSearchForOldExternalLinks (35) sits next to OldExternalLinks (44) instead of in its
		/// numeric place.
		/// </summary>
		[EnumMember(Value="35")]
		FullSearchForOldExternalLinks = 35,
		[EnumMember(Value="77")]
		PrivateOutbackSettings = 77,
		[EnumMember(Value="78")]
		AccessToSisotSettings = 78,
		[EnumMember(Value="82")]
		AccessToSisot = 82,
		[EnumMember(Value="99")]
		ManageSisotStore = 99,
		[EnumMember(Value="87")]
		AccessToFullCWTA = 87,
		/// <summary>
		/// A new block starts at 2. Within it, codes 18 to 25 form the CredoTab group and 49 to 53
		/// the SmartSuite group.
		/// </summary>
		[EnumMember(Value="2")]
		AccessToSystemDashboard = 2,
		[EnumMember(Value="5")]
		AccessToAudit = 5,
		[EnumMember(Value="7")]
		AccessToAuthorite = 7,
		[EnumMember(Value="8")]
		AccessToClassify = 8,
		[EnumMember(Value="18")]
		CredoTabCreditePosteri = 18,
		[EnumMember(Value="19")]
		CredoTabDangerousGoods = 19,
		[EnumMember(Value="20")]
		CredoTabManufacturedDetails = 20,
		[EnumMember(Value="21")]
		CredoTabProductIdentification = 21,
		[EnumMember(Value="22")]
		CredoTabReviewClassification = 22,
		[EnumMember(Value="23")]
		CredoTabReviewIngredients = 23,
		[EnumMember(Value="24")]
		CredoTabSearch = 24,
		[EnumMember(Value="25")]
		CredoTabToxicityIrritation = 25,
		[EnumMember(Value="47")]
		SearchFullDatabase = 47,
		[EnumMember(Value="49")]
		SmartSuiteSmartCOBRA = 49,
		[EnumMember(Value="50")]
		SmartSuiteSmartER = 50,
		[EnumMember(Value="51")]
		SmartSuiteSmartINI = 51,
		[EnumMember(Value="52")]
		SmartSuiteSmartSDS = 52,
		[EnumMember(Value="53")]
		SmartSuiteSmartVSDS = 53,
		[EnumMember(Value="74")]
		AdvancedDocuments = 74,
		[EnumMember(Value="75")]
		AccessToObmevaner = 75,
		[EnumMember(Value="80")]
		EditSystemMethods = 80,
		[EnumMember(Value="81")]
		AccessToSystemTemplates = 81,
		[EnumMember(Value="89")]
		AccessToApprovalConstructor = 89,
		[EnumMember(Value="86")]
		ViewFolderTree = 86,
		[EnumMember(Value="88")]
		AccessToDefaultSearchCriteria = 88,
		[EnumMember(Value="90")]
		ProhibitedSubstancesFilter = 90,
		[EnumMember(Value="91")]
		PhaseOutSubstancesFilter = 91,
		[EnumMember(Value="92")]
		RestrictedSubstancesFilter = 92,
		[EnumMember(Value="93")]
		ControlSubstancesFilter = 93,
		[EnumMember(Value="94")]
		AccessToMsdsRequest = 94,
		[EnumMember(Value="95")]
		AccessToOutbackSettings = 95,
		[EnumMember(Value="96")]
		AccessToWeWriteSettings = 96,
		[EnumMember(Value="97")]
		AccessToUiSettings = 97,
		[EnumMember(Value="100")]
		AccessToUN = 100,
		[EnumMember(Value="101")]
		AccessToILO = 101,
		[EnumMember(Value="108")]
		ApprovalAdministrator = 108,
		[EnumMember(Value="111")]
		AccessToCredoImport = 111,
		/// <summary>
		/// A third block restarts at 1 and runs upward to 72, covering codes not used in the blocks
		/// above.
		/// </summary>
		[EnumMember(Value="1")]
		CurrentFilter = 1,
		[EnumMember(Value="3")]
		AdvancedFilter = 3,
		[EnumMember(Value="4")]
		AccessToApprovals = 4,
		[EnumMember(Value="9")]
		MSDSModesButtons = 9,
		[EnumMember(Value="10")]
		Mailing = 10,
		[EnumMember(Value="13")]
		AccessToRiskAssessmentSettings = 13,
		[EnumMember(Value="14")]
		AccessToSystemUserMethods = 14,
		[EnumMember(Value="16")]
		ChangeRedFlagNote = 16,
		[EnumMember(Value="17")]
		CredoPublish = 17,
		[EnumMember(Value="26")]
		ManageUsersDomain = 26,
		[EnumMember(Value="28")]
		EditDomainSettings = 28,
		[EnumMember(Value="29")]
		EditLogoSettings = 29,
		[EnumMember(Value="30")]
		EditMSDSSettings = 30,
		[EnumMember(Value="31")]
		EditManifest = 31,
		[EnumMember(Value="33")]
		EditRiskAssessment = 33,
		[EnumMember(Value="34")]
		EditSearchSettings = 34,
		[EnumMember(Value="36")]
		ManageFolderVisibilty = 36,
		[EnumMember(Value="37")]
		ManageFolders = 37,
		[EnumMember(Value="38")]
		ManageMaterialVisibilty = 38,
		[EnumMember(Value="41")]
		ManagingPartNumbersFlag = 41,
		[EnumMember(Value="42")]
		ManagePreferredNamesFlag = 42,
		[EnumMember(Value="48")]
		SetRedFlag = 48,
		[EnumMember(Value="61")]
		ManageUsers = 61,
		[EnumMember(Value="62")]
		ViewDocumentEmergency = 62,
		[EnumMember(Value="63")]
		ViewDocumentGoldMSDS = 63,
		[EnumMember(Value="64")]
		ViewDocumentLabels = 64,
		[EnumMember(Value="65")]
		ViewDocumentMini = 65,
		[EnumMember(Value="66")]
		ViewDocumentVendors = 66,
		[EnumMember(Value="68")]
		GoldMSDSVisibility = 68,
		[EnumMember(Value="69")]
		HiddenFolders = 69,
		[EnumMember(Value="70")]
		HiddenMaterials = 70,
		[EnumMember(Value="71")]
		VisibilityPartNumbersFlag = 71,
		[EnumMember(Value="72")]
		VisibilityPreferredNamesFlag = 72,
		/// <summary>
		/// Codes 67, 32 and 27 come after 72. The final block then continues upward from 73 to 110.
		/// </summary>
		[EnumMember(Value="67")]
		ViewFolderAudit = 67,
		[EnumMember(Value="32")]
		EditMsdsTemplate = 32,
		[EnumMember(Value="27")]
		EditDET = 27,
		[EnumMember(Value="73")]
		VendorDocumentsFilter = 73,
		[EnumMember(Value="76")]
		AccessToFormBuilderSettings = 76,
		[EnumMember(Value="79")]
		ManageJobsInRiskAssessment = 79,
		[EnumMember(Value="83")]
		RiskAssessmentArchivesaving = 83,
		[EnumMember(Value="84")]
		RiskAssessmentArchiveView = 84,
		[EnumMember(Value="85")]
		RiskAssessmentArchiveDelete = 85,
		[EnumMember(Value="98")]
		AccessToSettingsOfAnyUsers = 98,
		[EnumMember(Value="102")]
		AccessToChangeReportLanguage = 102,
		[EnumMember(Value="103")]
		AccessToLiveChat = 103,
		[EnumMember(Value="104")]
		AccessToSaveDGenTemplateToDisc = 104,
		[EnumMember(Value="105")]
		AccessToSaveDGenTemplateIntoDb = 105,
		[EnumMember(Value="106")]
		AccessToEditRAControls = 106,
		[EnumMember(Value="107")]
		AccessToSelectRAControls = 107,
		[EnumMember(Value="109")]
		ManageUsersRoles = 109,
		[EnumMember(Value="110")]
		AssignUsersRoles = 110
	}
}
