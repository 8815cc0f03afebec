#pragma warning disable 1591

// The new style of Android Resources for XF projects uses a partial C# class to unify designtime access to the resources
namespace AlviVel.Mobile.Droid {
	
	
	/// <summary>
	///  This partial class ties in with the corresponding Android resource file and build process code that
	///  allows the XFAndroid.Resource class to be accessed from XF shared code files in a type safe manner
	///  at design type without the use of reflection
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.1.111")]
	public partial class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
	}
}
#pragma warning restore 1591
