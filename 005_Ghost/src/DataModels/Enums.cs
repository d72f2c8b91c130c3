/*
 * Declares the product license tiers, FREE through ENTERPRISE, and a set of feature identifiers.
 */
namespace Ghost.DataModels
{
	public enum ProductLicenseTier
	{
		FREE,
		BETA,
		STANDARD,
		PROFESSIONAL,
		ENTERPRISE
	}
	public enum Features
	{
		NEWACTIVITY,
		EDITACTIVITY,
		ADDSERVICE,
		ADDREPORT,
		EDITSERVICE,
		ADDDEVICE,
		ADDNETWORK,
		DELETENETWORK,
		EXTERNALPLUGINS
	}
}
