// Stand-in for 2D Toolkit's tile map namespace, which the game only imports (EffectsManager.cs,
// FacesManager.cs). A namespace only reaches another assembly through a type in it, so it holds one empty
// internal marker class. The game's own src/ declares tk2dTileFlags and tk2dRuntime.ISpriteCollectionForceBuild.
namespace tk2dRuntime.TileMap
{
	static class NamespaceMarker
	{
	}
}
