/*
 * Texture filtering and wrap options, each pinned to a fixed integer value.
 */
namespace Spine {
	public enum TextureFilter {
		Nearest = 0,
		Linear = 1,
		MipMap = 2,
		MipMapNearestNearest = 3,
		MipMapLinearNearest = 4,
		MipMapNearestLinear = 5,
		MipMapLinearLinear = 6
	}

	public enum TextureWrap {
		MirroredRepeat = 0,
		ClampToEdge = 1,
		Repeat = 2
	}
}
