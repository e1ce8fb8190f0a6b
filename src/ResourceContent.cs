/// <summary>
/// Exposes ContentTypes.Power as the constant ResourceContent.ContentType.POWER.
/// </summary>
public static class ResourceContent
{
	public static class ContentType
	{
		public const int POWER = ContentTypes.Power;
	}
}
