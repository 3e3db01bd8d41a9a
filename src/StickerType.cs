/// <summary>
/// Three sticker kinds, Ear, Eye and Cheek, numbered 0 to 2 by default.
/// </summary>
public enum StickerType {
	Ear,
	Eye,
	Cheek
}
