/*
 * Numeric constants for the LWF format: header size, version numbers, format type, option codes,
 * texture formats and flags.
 */
namespace LWF.Format
{
	public enum Constant
	{
		HEADER_SIZE = 324,
		FORMAT_VERSION_0 = 18,
		FORMAT_VERSION_1 = 16,
		FORMAT_VERSION_2 = 16,
		FORMAT_TYPE = 0,
		OPTION_USE_SCRIPT = 1,
		OPTION_USE_TEXTUREATLAS = 2,
		/// <summary>
		/// These three flags share the sign bit, int.MinValue, which is 0x80000000.
		/// </summary>
		MATRIX_FLAG = int.MinValue,
		MATRIX_FLAG_MASK = int.MinValue,
		COLORTRANSFORM_FLAG = int.MinValue,
		TEXTUREFORMAT_NORMAL = 0,
		TEXTUREFORMAT_PREMULTIPLIEDALPHA = 1,
		TEXTUREFORMAT_MULTI = 2
	}
}
