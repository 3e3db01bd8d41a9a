// Stand-in for the old TextMesh Pro font asset API (TextMeshProFont, FaceInfo, GlyphInfo, KerningTable, ShaderUtilities,
// TMPro_EventManager); the asset keeps what is set on it and nothing is rendered.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    [Serializable]
    public class FaceInfo
    {
    }

    [Serializable]
    public class GlyphInfo
    {
        public int id;
    }

    [Serializable]
    public class KerningTable
    {
    }

    public class TextMeshProFont : ScriptableObject
    {
        public FaceInfo fontInfo;
        public Dictionary<int, GlyphInfo> characterDictionary = new Dictionary<int, GlyphInfo>();
        public KerningTable kerningInfo;
        public Texture2D atlas;
        public Material material;
        public float NormalStyle;
        public float BoldStyle = 0.75f;

        public void AddFaceInfo(FaceInfo faceInfo)
        {
            fontInfo = faceInfo;
        }

        public void AddGlyphInfo(GlyphInfo[] glyphInfo)
        {
            characterDictionary = new Dictionary<int, GlyphInfo>();
            foreach (GlyphInfo glyph in glyphInfo)
            {
                characterDictionary[glyph.id] = glyph;
            }
        }

        public void AddKerningInfo(KerningTable kerningTable)
        {
            kerningInfo = kerningTable;
        }

        // The real one builds lookup tables from the glyphs; here the dictionary is already filled.
        public void ReadFontDefinition()
        {
        }
    }

    public static class ShaderUtilities
    {
        public static int ID_MainTex;
        public static int ID_TextureWidth;
        public static int ID_TextureHeight;
        public static int ID_WeightNormal;
        public static int ID_WeightBold;
        public static int ID_GradientScale;

        public static void GetShaderPropertyIDs()
        {
            ID_MainTex = 1;
            ID_TextureWidth = 2;
            ID_TextureHeight = 3;
            ID_WeightNormal = 4;
            ID_WeightBold = 5;
            ID_GradientScale = 6;
        }
    }

    public static class TMPro_EventManager
    {
        // The real one tells every text using the font to redraw; nothing is drawn here.
        public static void ON_FONT_PROPERTY_CHANGED(bool isChanged, TextMeshProFont font)
        {
        }
    }
}
