// Stand-in for TMPro (TextMeshPro): text components hold their text, colour, font settings and
// raise their events. The rich text is parsed for real (tags stripped, <link="id"> ranges found),
// so that textInfo.characterCount and textInfo.linkInfo answer as TextMeshPro does.
// Nothing is laid out or drawn: character positions and mesh vertices are held, all zero.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
	#region [Enums]

	[Flags]
	public enum FontStyles
	{
		Normal = 0, Bold = 1
	}

	public enum TextAlignmentOptions
	{
		TopLeft = 257,
		Left = 513, Center = 514, Right = 516
	}

	public enum TextRenderFlags { DontRender = 0, Render = 255 }

	[Flags]
	public enum TMP_VertexDataUpdateFlags
	{
		None = 0, Colors32 = 16
	}

	#endregion

	#region [Assets]

	public class TMP_Asset : ScriptableObject { }

	public class TMP_FontAsset : TMP_Asset
	{
		public List<TMP_FontAsset> fallbackFontAssetTable { get; set; } = new List<TMP_FontAsset>();
	}

	#endregion

	#region [Text info]

	public struct TMP_CharacterInfo
	{
		public char character;
		/// Index of the character's first source character in the raw text.
		public int index;
		public bool isVisible;
		public int vertexIndex;
		public int materialReferenceIndex;
		public int lineNumber;
		public Vector3 bottomLeft, topRight;
		public float baseLine;
	}

	public struct TMP_LinkInfo
	{
		public TMP_Text textComponent;
		public int linkTextfirstCharacterIndex;
		public int linkTextLength;
		internal string m_id;

		public string GetLinkID() => m_id ?? "";
	}

	public struct TMP_MeshInfo
	{
		public Mesh mesh;
		public Vector3[] vertices;
		public Vector2[] uvs0;
		public Vector2[] uvs2;
		public Color32[] colors32;
		public int[] triangles;

		/// Four vertices and two triangles a visible character, all at zero.
		internal TMP_MeshInfo(int _visible_characters)
		{
			int vertex_count = _visible_characters * 4;
			mesh = new Mesh();
			vertices = new Vector3[vertex_count];
			uvs0 = new Vector2[vertex_count];
			uvs2 = new Vector2[vertex_count];
			colors32 = new Color32[vertex_count];
			triangles = new int[_visible_characters * 6];
			for (int c = 0; c < _visible_characters; c++)
			{
				int v = c * 4, t = c * 6;
				triangles[t] = v; triangles[t + 1] = v + 1; triangles[t + 2] = v + 2;
				triangles[t + 3] = v + 2; triangles[t + 4] = v + 3; triangles[t + 5] = v;
			}
		}
	}

	public class TMP_TextInfo
	{
		public TMP_Text textComponent;
		public int characterCount;
		public int linkCount;
		public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
		public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
		public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[] { new TMP_MeshInfo(0) };

		public TMP_TextInfo() { }
		public TMP_TextInfo(TMP_Text _text_component) { textComponent = _text_component; }
	}

	/// The rich-text parse of TextMeshPro: which characters show, where links start and end.
	static class TMP_RichText
	{
		static readonly HashSet<string> s_tags = new HashSet<string>
		{
			"b", "i", "u", "s", "color", "size", "link", "sprite", "font", "font-weight", "align", "alpha", "mark",
			"sup", "sub", "style", "voffset", "cspace", "mspace", "indent", "line-height", "line-indent", "nobr",
			"noparse", "lowercase", "uppercase", "smallcaps", "allcaps", "pos", "margin", "margin-left", "margin-right",
			"width", "rotate", "gradient", "material", "page", "space", "br", "cr", "zwsp", "nbsp", "shy", "zwj",
			"strikethrough", "underline", "a", "action", "class", "table", "tr", "th", "td"
		};

		/// Fills _info from _raw: one character per glyph (tags removed, <br> and the like turned into
		/// their character, a sprite into one character), and the links with their ids and ranges.
		public static void parse(TMP_Text _owner, string _raw, bool _rich, TMP_TextInfo _info)
		{
			var chars = new List<TMP_CharacterInfo>();
			var links = new List<TMP_LinkInfo>();
			int open_link = -1;
			bool no_parse = false;
			_raw = _raw ?? "";

			void add(char _c, int _index)
			{
				chars.Add(new TMP_CharacterInfo
				{
					character = _c, index = _index,
					isVisible = !char.IsWhiteSpace(_c) && _c != '\u200B' && _c != '\u00AD' && _c != '\u200D',
				});
			}

			for (int i = 0; i < _raw.Length; i++)
			{
				char c = _raw[i];
				if (c == '\\' && i + 1 < _raw.Length && (_owner == null || _owner.parseCtrlCharacters))
				{
					char n = _raw[i + 1];
					if (n == 'n') { add('\n', i); i++; continue; }
					if (n == 'r') { add('\r', i); i++; continue; }
					if (n == 't') { add('\t', i); i++; continue; }
				}
				if (c == '<' && _rich)
				{
					int close = _raw.IndexOf('>', i + 1);
					if (close > i)
					{
						string tag = _raw.Substring(i + 1, close - i - 1);
						if (no_parse)
						{
							if (tag.Trim().ToLowerInvariant() == "/noparse") { no_parse = false; i = close; continue; }
						}
						else if (handleTag(tag, chars.Count, ref open_link, ref no_parse, links, _owner, out char glyph))
						{
							if (glyph != '\0') add(glyph, i);
							i = close;
							continue;
						}
					}
				}
				add(c, i);
			}
			if (open_link >= 0)
			{
				var l = links[open_link];
				l.linkTextLength = chars.Count - l.linkTextfirstCharacterIndex;
				links[open_link] = l;
			}

			int visible = 0, lines = chars.Count > 0 ? 1 : 0;
			for (int k = 0; k < chars.Count; k++)
			{
				var ci = chars[k];
				ci.lineNumber = lines - 1;
				if (ci.isVisible) { ci.vertexIndex = visible * 4; visible++; }
				if (ci.character == '\n' && k < chars.Count - 1) lines++;
				chars[k] = ci;
			}

			_info.textComponent = _owner;
			_info.characterInfo = chars.ToArray();
			_info.characterCount = chars.Count;
			_info.linkInfo = links.ToArray();
			_info.linkCount = links.Count;
			_info.meshInfo = new TMP_MeshInfo[] { new TMP_MeshInfo(visible) };
		}

		/// True when _tag (the text between '<' and '>') is a tag TextMeshPro knows; _glyph is the
		/// character it stands for ('\0' for none).
		static bool handleTag(string _tag, int _char_count, ref int _open_link, ref bool _no_parse,
			List<TMP_LinkInfo> _links, TMP_Text _owner, out char _glyph)
		{
			_glyph = '\0';
			if (_tag.Length == 0) return false;
			bool closing = _tag[0] == '/';
			string body = closing ? _tag.Substring(1) : _tag;
			if (body.Length > 0 && body[0] == '#') return !closing && isHexColour(body.Substring(1));
			int end = 0;
			while (end < body.Length && body[end] != '=' && body[end] != ' ') end++;
			string name = body.Substring(0, end).ToLowerInvariant();
			if (closing && name.Length == 0) return true;
			if (!s_tags.Contains(name)) return false;

			if (closing)
			{
				if (name == "link" && _open_link >= 0)
				{
					var l = _links[_open_link];
					l.linkTextLength = _char_count - l.linkTextfirstCharacterIndex;
					_links[_open_link] = l;
					_open_link = -1;
				}
				return true;
			}
			switch (name)
			{
				case "br": _glyph = '\n'; break;
				case "cr": _glyph = '\r'; break;
				case "zwsp": _glyph = '\u200B'; break;
				case "nbsp": _glyph = '\u00A0'; break;
				case "shy": _glyph = '\u00AD'; break;
				case "zwj": _glyph = '\u200D'; break;
				case "sprite": _glyph = '\uE000'; break;
				case "noparse": _no_parse = true; break;
				case "link":
				{
					if (_open_link >= 0)
					{
						var prev = _links[_open_link];
						prev.linkTextLength = _char_count - prev.linkTextfirstCharacterIndex;
						_links[_open_link] = prev;
					}
					int id_start = end < body.Length && body[end] == '=' ? end + 1 : body.Length;
					int id_length = body.Length - id_start;
					if (id_length >= 2 && (body[id_start] == '"' || body[id_start] == '\'') && body[body.Length - 1] == body[id_start])
					{
						id_start++;
						id_length -= 2;
					}
					string id = body.Substring(id_start, Math.Max(0, id_length));
					_links.Add(new TMP_LinkInfo
					{
						textComponent = _owner,
						linkTextfirstCharacterIndex = _char_count,
						linkTextLength = 0,
						m_id = id,
					});
					_open_link = _links.Count - 1;
					break;
				}
			}
			return true;
		}

		static bool isHexColour(string _hex)
		{
			if (_hex.Length != 3 && _hex.Length != 4 && _hex.Length != 6 && _hex.Length != 8) return false;
			foreach (char h in _hex) if (!Uri.IsHexDigit(h)) return false;
			return true;
		}
	}

	#endregion

	#region [Text components]

	public abstract class TMP_Text : MaskableGraphic
	{
		protected string m_text = "";
		TMP_TextInfo m_text_info;
		bool m_dirty = true;

		public virtual string text
		{
			get => m_text;
			set
			{
				if (m_text == value) return;
				m_text = value ?? "";
				m_dirty = true;
			}
		}

		public TMP_TextInfo textInfo
		{
			get
			{
				if (m_text_info == null) m_text_info = new TMP_TextInfo(this);
				if (m_dirty) parseText();
				return m_text_info;
			}
		}

		/// <summary>
		/// Rich text is fixed on in this stub, with no property to turn it off. In TextMeshPro,
		/// richText false makes tags show as plain characters.
		/// </summary>
		bool m_rich_text = true;
		public bool parseCtrlCharacters { get => m_parse_ctrl; set { m_parse_ctrl = value; m_dirty = true; } }
		bool m_parse_ctrl = true;

		public TMP_FontAsset font { get; set; }
		public Material fontMaterial { get; set; }
		public float fontSize { get; set; } = 36f;
		public float fontSizeMin { get; set; } = 18f;
		public float fontSizeMax { get; set; } = 72f;
		public bool enableAutoSizing { get; set; }
		public FontStyles fontStyle { get; set; }
		public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
		public float lineSpacing { get; set; }
		public int maxVisibleCharacters { get; set; } = 99999;
		public TextRenderFlags renderMode { get; set; } = TextRenderFlags.Render;

		public float alpha
		{
			get => color.a;
			set => color = new Color(color.r, color.g, color.b, value);
		}

		/// <summary>
		/// TextMeshPro measures the laid-out text for these. Without layout, both sizes are always
		/// zero and the bounds are an empty box at the origin.
		/// </summary>
		public float renderedWidth => 0f;
		public float renderedHeight => 0f;
		public Bounds bounds => new Bounds(Vector3.zero, Vector3.zero);

		public Mesh mesh { get; } = new Mesh();
		public virtual void UpdateGeometry(Mesh _mesh, int _index) { }
		public virtual void ForceMeshUpdate() => ForceMeshUpdate(false, false);
		/// <summary>
		/// Both arguments are ignored, and the text is reparsed even when it has not changed.
		/// TextMeshPro rebuilds the mesh here as well, and that does not happen in this stub.
		/// </summary>
		public virtual void ForceMeshUpdate(bool _ignore_active_state, bool _force_text_reparsing = false) => parseText();

		/// <summary>
		/// In TextMeshPro these push edited meshInfo data, such as colours and vertices, to the
		/// renderer. Here they do nothing, so such edits never reach a mesh.
		/// </summary>
		public virtual void UpdateVertexData() { }
		public virtual void UpdateVertexData(TMP_VertexDataUpdateFlags _flags) { }

		void parseText()
		{
			if (m_text_info == null) m_text_info = new TMP_TextInfo(this);
			TMP_RichText.parse(this, m_text, m_rich_text, m_text_info);
			m_dirty = false;
		}
	}

	/// TextMeshPro on a canvas.
	public class TextMeshProUGUI : TMP_Text { }

	public static class TMP_TextUtilities
	{
		/// There is no pointer and no layout here: no link is ever under a position.
		public static int FindIntersectingLink(TMP_Text _text, Vector3 _position, Camera _camera) => -1;
	}

	#endregion

	#region [Input field and dropdown]

	public class TMP_InputField : Selectable
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }

		string m_text = "";

		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public TMP_Text textComponent { get; set; }

		/// Setting the text shows it on the text component and raises onValueChanged when it changed.
		public string text { get => m_text; set => setText(value, true); }
		public void SetTextWithoutNotify(string _input) => setText(_input, false);

		void setText(string _value, bool _send_callback)
		{
			_value = _value ?? "";
			if (_value == m_text) return;
			m_text = _value;
			if (textComponent != null) textComponent.text = m_text;
			if (_send_callback) onValueChanged.Invoke(m_text);
		}
	}

	public class TMP_Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text;
			public string text { get => m_Text; set => m_Text = value; }
			public OptionData() { }
			public OptionData(string _text) { text = _text; }
		}

		[Serializable]
		public class OptionDataList
		{
			[SerializeField] List<OptionData> m_Options = new List<OptionData>();
			public List<OptionData> options { get => m_Options; set => m_Options = value; }
		}

		[Serializable] public class DropdownEvent : UnityEvent<int> { }

		// what a scene holds of a dropdown (Unity's serialized fields)
		[SerializeField] OptionDataList m_Options = new OptionDataList();
		[SerializeField] int m_Value;
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

		public TMP_Text captionText { get; set; }
		public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public List<OptionData> options { get => m_Options.options; set { m_Options.options = value; RefreshShownValue(); } }

		/// Setting the value clamps it to the options, shows the option's text on the caption and raises
		/// onValueChanged when it changed; with no options it is ignored, as in Unity.
		public int value { get => m_Value; set => setValue(value, true); }
		public void SetValueWithoutNotify(int _input) => setValue(_input, false);

		void setValue(int _value, bool _send_callback)
		{
			if (_value == m_Value || m_Options.options.Count == 0) return;
			m_Value = Mathf.Clamp(_value, 0, m_Options.options.Count - 1);
			RefreshShownValue();
			if (_send_callback) onValueChanged.Invoke(m_Value);
		}

		public void RefreshShownValue()
		{
			var data = m_Value >= 0 && m_Value < m_Options.options.Count ? m_Options.options[m_Value] : null;
			if (captionText != null) captionText.text = data?.text ?? "";
		}

		public void AddOptions(List<string> _options) { foreach (var o in _options) m_Options.options.Add(new OptionData(o)); RefreshShownValue(); }
		public void ClearOptions() { m_Options.options.Clear(); m_Value = 0; RefreshShownValue(); }
	}

	#endregion
}
