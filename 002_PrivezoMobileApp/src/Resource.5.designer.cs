#pragma warning disable 1591

namespace Privezo.Mobile.App {
	
	
	public partial class Resource {
		
		public partial class Styleable {
			
			private Styleable() {
			}
		}
		
		public class Xml {
			
			// aapt resource value: 0x7f140000
			public const int image_share_filepaths = 2132017152;
			
			// aapt resource value: 0x7f140001
			public const int microsoft_maui_essentials_fileprovider_file_paths = 2132017153;
			
			// aapt resource value: 0x7f140002
			public const int network_security_config = 2132017154;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591
