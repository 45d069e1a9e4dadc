/*
 * An internal enum of animation command codes, and the factory interface that builds one Renderer
 * per bitmap, text or particle object.
 */
namespace LWF
{
	internal enum Animation
	{
		END = 0,
		PLAY,
		STOP,
		NEXTFRAME,
		PREVFRAME,
		GOTOFRAME,
		GOTOLABEL,
		SETTARGET,
		EVENT,
		CALL,
		/// <summary>
		/// The negative target values cannot clash with the command codes, which count up from END
		/// = 0.
		/// </summary>
		INSTANCE_TARGET_ROOT = -1,
		INSTANCE_TARGET_PARENT = -2
	}

	public interface IRendererFactory
	{
		Renderer ConstructBitmap(LWF lwf, int objId, Bitmap bitmap);
		Renderer ConstructBitmapEx(LWF lwf, int objId, BitmapEx bitmapEx);
		Renderer ConstructText(LWF lwf, int objId, Text text);
		Renderer ConstructParticle(LWF lwf, int objId, Particle particle);
		void Init(LWF lwf);
		void BeginRender(LWF lwf);
		void EndRender(LWF lwf);
		void Destruct();
	}
}
