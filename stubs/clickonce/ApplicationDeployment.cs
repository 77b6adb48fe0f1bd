// Stand-in for ClickOnce deployment (System.Deployment.Application), which Mono does not have.
// The CLICKONCE_ACTIVATION_URI setting holds the URL the application was launched from; with it
// unset the application is not network deployed.
using System;

namespace System.Deployment.Application
{
	public class ApplicationDeployment
	{
		private Uri m_ActivationUri;

		private ApplicationDeployment(Uri activationUri)
		{
			m_ActivationUri = activationUri;
		}

		private static string ActivationSetting
		{
			get { return Environment.GetEnvironmentVariable("CLICKONCE_ACTIVATION_URI"); }
		}

		public static bool IsNetworkDeployed
		{
			get { return !string.IsNullOrEmpty(ActivationSetting); }
		}

		/// <summary>
		/// Throws when the application is not network deployed, as on Windows.
		/// </summary>
		public static ApplicationDeployment CurrentDeployment
		{
			get
			{
				if (!IsNetworkDeployed)
					throw new InvalidOperationException("Application identity is not set.");
				return new ApplicationDeployment(new Uri(ActivationSetting));
			}
		}

		public Uri ActivationUri
		{
			get { return m_ActivationUri; }
		}
	}
}
