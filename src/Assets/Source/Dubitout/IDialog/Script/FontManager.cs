/*
 * Loads a fixed list of fonts from Resources once and returns them by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class FontManager : Singleton<FontManager>
{
    private Dictionary<string, Font> m_Fonts;

    private string[] m_Fonts_Name ={ "SourceSansPro-Regular" };

    public FontManager()
    {
    }

    public void Load()
    {
        // Later calls do nothing.
        if (m_Fonts != null)
        {
            return;
        }
        m_Fonts = new Dictionary<string, UnityEngine.Font>();

        foreach (string name in m_Fonts_Name)
        {

            Font font = Resources.Load("Common/Standard/Fonts/" + name) as Font;
            // Keyed by the asset's own name; a missing resource gives null here and throws.
            m_Fonts.Add(font.name, font);

        }
    }

    /// <summary>
    /// Returns null before Load has run or for an unknown name.
    /// </summary>
    public Font GetFont(string name)
    {
        if (m_Fonts != null && m_Fonts.ContainsKey(name))
        {
            return m_Fonts[name];
        }
        return null;
    }
}
