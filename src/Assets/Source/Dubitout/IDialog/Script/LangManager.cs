/*
 * Chooses a language code once, when the singleton is built, from the system language; French,
 * Italian, Spanish and German have their own codes, and every other language falls back to "US".
 */
using UnityEngine;

public class LangManager : Singleton<LangManager>
{
    string m_strCurrentLang;

    public LangManager()
    {

        switch (Application.systemLanguage)
        {
            case SystemLanguage.French:
                m_strCurrentLang = "FRE";
                break;
			case SystemLanguage.Italian:
				m_strCurrentLang = "IT";
				break;
			case SystemLanguage.Spanish:
				m_strCurrentLang = "SP";
				break;
			case SystemLanguage.German:
				m_strCurrentLang = "DE";
				break;
            default:
                m_strCurrentLang = "US";
                break;
        }
    }

    public string GetLang()
    {
        return m_strCurrentLang;
    }

}
