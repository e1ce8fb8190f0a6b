// Values of Storage.ForContentType, the same as ResourcesList.Resource.Type.
public static class ContentTypes
{
	public const int PressurisedLiquid = 0;
	public const int Solid = 1;
	public const int Power = 2;
}
