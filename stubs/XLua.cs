// Stand-in for xLua, which can't run here: only the attribute that marks a class for Lua.
using System;

namespace XLua
{
	public enum GenFlag
	{
		No
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class LuaCallCSharpAttribute : Attribute
	{
		public LuaCallCSharpAttribute(GenFlag flag)
		{
		}
	}
}
