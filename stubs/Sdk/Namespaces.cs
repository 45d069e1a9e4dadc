// Stand-ins for namespaces of outside libraries that the game only imports and never uses a type of:
// CodeStage Anti-Cheat Toolkit (BuyHint.cs, GetPlayerName.cs), the Mogo framework's utilities
// (SenceModuleMove.cs) and BridaTix (LORVOTEC.cs). A namespace only reaches another assembly through a type
// in it, so each holds one empty internal marker class.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	static class NamespaceMarker
	{
	}
}

namespace CodeStage.AntiCheat.Storage
{
	static class NamespaceMarker
	{
	}
}

namespace Mogo.Util
{
	static class NamespaceMarker
	{
	}
}

namespace BridaTix.CSharp
{
	static class NamespaceMarker
	{
	}
}
