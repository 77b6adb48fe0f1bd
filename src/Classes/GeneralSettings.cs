/*
 * Holds static settings taken lazily from the ClickOnce launch: the web site path and the sid and
 * lang query parameters. Each getter calls LoadClickOnceValues on first use, which fills the
 * fields once and then sets a flag, so later reads return the stored values even if nothing was
 * found.
 */
namespace AlvaVia.Classes {
	public class GeneralSettings {
		private static bool m_ClickOnceLoaded = false;
		public static void LoadClickOnceValues() {
			if(m_ClickOnceLoaded) {
				return;
			}

			// A URL already assigned through the setter is kept; only the query parameters are
			// then read.
			if (m_WebSiteUrl == "")
			{
				m_WebSiteUrl = AlvaVia.Functions.ClickOnce.GetWebSitePath();
			}

			if(m_WebSiteUrl != "") {
				string sid = AlvaVia.Functions.ClickOnce.GetQueryParameter("sid");
				if(sid != "") {
					// A sid that is not a valid Guid is ignored and leaves Guid.Empty, just as a
					// lang of "abc" leaves the language at 0.
					try {
						m_WebSiteSid = new System.Guid(sid);
					}
					catch {
					}
				}
				string lang = AlvaVia.Functions.ClickOnce.GetQueryParameter("lang");
				if(lang != "") {
					try {
						m_WebSiteSelectedLanguage = System.Int32.Parse(lang);
					}
					catch {
					}
				}
			}

			m_ClickOnceLoaded = true;
		}

		private static string m_WebSiteUrl = "";
		public static string WebSiteUrl {
			get {
				if(!m_ClickOnceLoaded) {
					LoadClickOnceValues();
				}
				return m_WebSiteUrl;
			}
			set {
				m_WebSiteUrl = value;
				if(! m_WebSiteUrl.EndsWith("/")) {
					m_WebSiteUrl += "/";
				}
			}
		}

		private static System.Guid m_WebSiteSid = System.Guid.Empty;
		public static System.Guid WebSiteSid {
			get {
				if(!m_ClickOnceLoaded) {
					LoadClickOnceValues();
				}
				return m_WebSiteSid;
			}
		}

		private static int m_WebSiteSelectedLanguage = 0; //The default language is the 0 language.
		public static int WebSiteSelectedLanguage {
			get {
				if(!m_ClickOnceLoaded) {
					LoadClickOnceValues();
				}
				return m_WebSiteSelectedLanguage;
			}
			set {
				m_WebSiteSelectedLanguage = value;
			}
		}
		
	}
}
