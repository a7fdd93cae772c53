#pragma warning disable 1591

namespace WifiPicker {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		
		public partial class Attribute {
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f040003
			public static int wifi_dialog_password_edit = 2130968579;
			
			// aapt resource value: 0x7f040004
			public static int wifi_dialog_password_submit = 2130968580;
			
			// aapt resource value: 0x7f040002
			public static int wifi_dialog_password_text = 2130968578;
			
			// aapt resource value: 0x7f040001
			public static int wifi_picker_list = 2130968577;
			
			// aapt resource value: 0x7f040000
			public static int wifi_picker_progress = 2130968576;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f020000
			public static int wifi_dialog = 2130837504;
			
			// aapt resource value: 0x7f020001
			public static int wifi_dialog_password = 2130837505;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f030000
			public static int library_name = 2130903040;
			
			// aapt resource value: 0x7f030001
			public static int submit = 2130903041;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
