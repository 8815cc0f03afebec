#pragma warning disable 1591

namespace AlviVel.Mobile.Droid
{
	public partial class Resource
	{
		public partial class Attribute
		{
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Attribute()
			{
			}
		}

		public class Boolean
		{
			// aapt resource value: 0x7f040000
			public const int abc_action_bar_embed_tabs = 0x7f040000;

			// aapt resource value: 0x7f040001
			public const int abc_config_actionMenuItemAllCaps = 0x7f040001;

			// aapt resource value: 0x7f040002
			public const int config_materialPreferenceIconSpaceReserved = 0x7f040002;

			// aapt resource value: 0x7f040003
			public const int is_tablet = 0x7f040003;

			// aapt resource value: 0x7f040004
			public const int mtrl_btn_textappearance_all_caps = 0x7f040004;

			static Boolean()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Boolean()
			{
			}
		}
	}
}
