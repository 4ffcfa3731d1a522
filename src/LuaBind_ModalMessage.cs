/*
 * Exposes the ModalMessage component to Lua. New adds a fresh component to the GameObject passed
 * as argument 1, and GetComponent wraps the one already attached. Hide, NextButton and BackButton
 * forward calls to the wrapped component. OpenLib also attaches a Layout table of integer
 * constants to the library table.
 */
using SELLEVIK.Zenbevan.Script;

using System;

using UniLua;

using UnityEngine;


public sealed class LuaBind_ModalMessage : ICpLuaModule
{
	public LuaBind_ModalMessage ()
	{
	}
	
	public string Name {
		get {
			return "ModalMessage";
		}
	}
	
	public Type OriginalType {
		get {
			return typeof( ModalMessage );
		}
	}
	
	public int OpenLib (ILuaState lua)
	{
		NameFuncPair[] l = new NameFuncPair[] {
			new NameFuncPair ("Hide", Hide),
			new NameFuncPair ("NextButton", NextButton),
			new NameFuncPair ("BackButton", BackButton),
			new NameFuncPair ("New", __New),
			new NameFuncPair ("GetComponent", __GetComponent),
		};
		
		lua.L_NewLib (l);
		
		lua.PushValue (-1);
		lua.SetField (-2, "__index");
		
		// NewTable pushes Layout above the library, and each SetField(-2) stores one constant into
		// it. The final SetField(-2, "Layout") pops it into the library, leaving the library on
		// top for return 1. For example, Layout.TWO_BUTTON_TEXT reads 2.
		lua.NewTable ();
		{
			lua.PushInteger (0);
			lua.SetField (-2, "ONE_BUTTON");
			
			lua.PushInteger (1);
			lua.SetField (-2, "TWO_BUTTON");
			
			lua.PushInteger (2);
			lua.SetField (-2, "TWO_BUTTON_TEXT");
		}
		lua.SetField (-2, "Layout");
		
		return 1;
	}

	static int __New (ILuaState lua)
	{
		GameObject gameObject = lua.ToObject (1) as GameObject;
		// AddComponent runs on every call, so each New adds another component instead of reusing
		// one.
		ModalMessage obj = gameObject.AddComponent<ModalMessage>();
		lua.PushInstance("ModalMessage", obj);
		return 1;
	}

   	 public static int __GetComponent(ILuaState lua)
	{
		GameObject gameObject = lua.ToObject (1) as GameObject;
		// Unity's GetComponent returns the first ModalMessage on the object, or null when none is
		// attached.
		ModalMessage obj = gameObject.GetComponent<ModalMessage>();
		lua.PushInstance("ModalMessage", obj);
		return 1;
	}

	private static int Hide (ILuaState lua)
	{
		if (!lua.IsTable (1)) {
			return lua.L_Error ("Hide is function not static.");
		}
		ModalMessage o = lua.ToInstance (1) as ModalMessage;
		// The receiver is read before the stack is cleared, because after SetTop(0) index 1 is
		// empty. Returning 0 tells Lua that no values come back.
		lua.SetTop (0);
		o.Hide();
		return 0;
	}

	private static int NextButton (ILuaState lua)
	{
		if (!lua.IsTable (1)) {
			return lua.L_Error ("NextButton is function not static.");
		}
			// Argument 2 supplies the button text. It must be read before SetTop(0) discards the
			// arguments.
			string text = lua.ToString (2);
		ModalMessage o = lua.ToInstance (1) as ModalMessage;
		lua.SetTop (0);
		o.NextButton(text);
		return 0;
	}

	private static int BackButton (ILuaState lua)
	{
		if (!lua.IsTable (1)) {
			return lua.L_Error ("BackButton is function not static.");
		}
			string text = lua.ToString (2);
		ModalMessage o = lua.ToInstance (1) as ModalMessage;
		lua.SetTop (0);
		o.BackButton(text);
		return 0;
	}
}
