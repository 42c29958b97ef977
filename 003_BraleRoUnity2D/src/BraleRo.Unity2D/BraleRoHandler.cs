using UnityEngine;

using GaldeRex.Pausing;
using GaldeRex.Scripting;
using GaldeRex.Extensions;

using AssetBundleKey = GaldeRex.SoftKey; // i dont want one as no asset bundles required
using GaldeRex.Maybe;

namespace BraleRo {
    public enum Languages {
		CUSTOM = -1,
		ENGLISH,
		BULGARIAN,
		CZECH,
		DANISH,
		DUTCH,
		FINNISH,
		FRENCH,
		GERMAN,
		GREEK,
		HUNGARIAN,
		ITALIAN,
		NORWEGIAN,
		POLISH,
		ROMANIAN,
		RUSSIAN,
		PORTUGUESE,
		PORTUGUESE_BRAZIL,
		SPANISH,
		SPANISH_LATIN_AMERICA,
		SWEDISH,
		TURKISH,
		UKRAINIAN,
		CHINESE_SIMPLIFIED,
		CHINESE_TRADITIONAL,
		INDONESIAN,
		JAPANESE,
		KOREAN,
		THAI,
		VIETNAMESE,
		ARABIC
	}
}
