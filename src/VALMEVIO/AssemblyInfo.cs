using System;
using System.Reflection;

class AssemblyInfo
{
	public static string Version
	{
		get
		{
			if (AssemblyInfo.version == null)
			{
				AssemblyInfo.version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
				if (AssemblyInfo.version == null)
				{
					AssemblyInfo.version = string.Empty;
				}
			}
			return AssemblyInfo.version;
		}
	}

	private static string version;
}
