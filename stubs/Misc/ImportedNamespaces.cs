// Stand-in for two outside libraries whose namespaces the game imports (`using SimpleJSON;` in Mode.cs and
// GPLibrary.cs, `using GooglyEyes;` in ModelEventHandler.cs) without using any of their types: a namespace
// exists only while it holds a type, so each holds one empty type.
namespace SimpleJSON
{
	public class JSONNode
	{
	}
}

namespace GooglyEyes
{
	public class GooglyEye
	{
	}
}
