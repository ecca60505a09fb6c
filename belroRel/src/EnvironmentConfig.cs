/*
 * Declares three zero-based enums. The first lists five Local-prefixed members, then their
 * unprefixed counterparts plus three more. None is the default rental product type.
 */
namespace belroRel
{
	public enum EnvironmentType
	{
		LocalUnit,
		LocalMock,
		LocalDev,
		LocalTest,
		LocalStaging,

		Unit,
		Mock,
		Dev,
		Test,
		Staging,
		Prod,
		Store,
		UITests
	}

  public enum ProductsPageType
  {
    Products,
    ProductsVideo,
    ProductsOptions,
    ProductsGuide
  }

  public enum RentalOrderProductType
  {
    None,
    DressingSupplies,
    Canister,
    AdditionalSupplies
  }
}
