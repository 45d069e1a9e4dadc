// Stand-in for the core classes of GREE's LWF C# runtime (namespace LWF) that the game's two LWF files need
// to compile: src/LWF/Wrapper.cs (the renderer factory interface) names LWF, Renderer, Bitmap, BitmapEx, Text
// and Particle. No LWF movie is loaded anywhere in the game, so they carry nothing. Inside namespace LWF,
// `LWF` is the class LWF.LWF.
namespace LWF
{
	/// <summary>An LWF movie instance.</summary>
	public class LWF
	{
	}

	/// <summary>What a renderer factory makes for one displayed object.</summary>
	public class Renderer
	{
	}

	/// <summary>A displayed object of a movie.</summary>
	public class Object
	{
	}

	public class Bitmap : Object
	{
	}

	public class BitmapEx : Object
	{
	}

	public class Text : Object
	{
	}

	public class Particle : Object
	{
	}
}
