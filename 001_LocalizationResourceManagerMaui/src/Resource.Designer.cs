namespace LocalizationResourceManager.Maui;

partial class Resource
{
	public partial class Style
	{
		/// <summary>
		/// Private constructor keeps this class from ever being instantiated.
		/// </summary>
		private Style() { }
	}
}
