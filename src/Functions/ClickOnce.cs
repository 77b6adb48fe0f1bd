using System;
using System.Deployment.Application;
using System.Web;
using System.Collections.Specialized;

namespace AlvaVia.Functions
{
	/// <summary>
	/// Summary description for ClickOnce.
	/// </summary>
	public static class ClickOnce
	{
		#region Function GetWebSitePath
		/// <summary>
		/// Function GetWebSitePath
		/// </summary>
		public static string GetWebSitePath()
		{
			// Outside a network deployment there is no activation address, so the result is empty.
			if (!ApplicationDeployment.IsNetworkDeployed)
				return ("");
			Uri path=ApplicationDeployment.CurrentDeployment.ActivationUri;
			if (path==null)
				return ("");
			string url=path.Scheme+"://"+path.Authority;
			for(int i=0;i<(path.Segments.Length-3);i++)
			{
				url+=path.Segments[i];
			}
			return (url);
		}

		#endregion

		#region Function GetQueryParameter
		/// <summary>
		/// Get additonal parameter specified in the query string
		/// of ClickOnce installation
		/// </summary>
		/// <param name="name">name of the parameter</param>
		public static string GetQueryParameter(string name)
		{
			try
			{
				if (!ApplicationDeployment.IsNetworkDeployed)
					return("");

				Uri path=ApplicationDeployment.CurrentDeployment.ActivationUri;
				if (path==null)
					return ("");

				NameValueCollection config=HttpUtility.ParseQueryString(path.Query);
				// A parameter that is absent gives null. Any failure comes back as the same
				// generic exception.
				return (config[name]);
			}
			catch
			{
				throw new Exception("GetQueryParameter throwed an exception");
			}
			
		}
		#endregion


	}
}
