using System;
using System.IO;
using System.Drawing;
using System.Reflection;

namespace Welsavio.Properties
{
	/// <summary>
	/// Reads the files of src\Resources, which the project embeds under their file names.
	/// </summary>
	internal class Resources
	{
		internal static string vixInfo_Xml { get { return GetText("vixInfo.xml"); } }
		
		internal static string vmrunInfo_Xml { get { return GetText("vmrunInfo.xml"); } }
		
		internal static Bitmap vm_power_on_Image { get { return GetImage("vm_power_on.png"); } }
		
		internal static Bitmap vm_power_off_Image { get { return GetImage("vm_power_off.png"); } }
		
		internal static Bitmap vm_suspended_Image { get { return GetImage("vm_suspended.png"); } }
		
		internal static Bitmap Help_Image { get { return GetImage("Help.png"); } }
		
		
		private static string GetText(string name)
		{
			using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(name)))
			{
				return reader.ReadToEnd();
			}
		}
		
		
		private static Bitmap GetImage(string name)
		{
			//The Bitmap needs its stream for as long as it lives, so the stream is not closed here
			return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(name));
		}
	} //end class
} //end namespace
