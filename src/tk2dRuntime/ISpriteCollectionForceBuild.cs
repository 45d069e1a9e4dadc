/*
 * Interface for objects that report whether they use a sprite collection and can rebuild on
 * demand.
 */
namespace tk2dRuntime {
	public interface ISpriteCollectionForceBuild
	{
	    bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
	    void ForceBuild();
	}
}
