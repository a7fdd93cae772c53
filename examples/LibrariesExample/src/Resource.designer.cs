#pragma warning disable 1591

namespace LibrariesExample
{
	/// <summary>
	///  Ids of the example's resources (Resources/).
	/// </summary>
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public partial class Id
		{
			public const int allow_enable = 0x7f0e0001;
			public const int graph = 0x7f0e0002;
			public const int pick = 0x7f0e0003;
			public const int result = 0x7f0e0004;
			public const int settings = 0x7f0e0005;
		}

		public partial class Layout
		{
			public const int example = 0x7f0e0101;
		}

		public partial class String
		{
			public const int allow_enable = 0x7f0e0201;
			public const int app_name = 0x7f0e0202;
			public const int no_password = 0x7f0e0203;
			public const int no_result = 0x7f0e0204;
			public const int password_title = 0x7f0e0205;
			public const int pick = 0x7f0e0206;
			public const int pick_title = 0x7f0e0207;
			public const int settings = 0x7f0e0208;
		}
	}
}
#pragma warning restore 1591
