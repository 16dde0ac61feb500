/*
 * Singleton registry that maps each menu item's MyName to the item so other code can look items up
 * by string.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuManager : MonoBehaviour {
	
	private Dictionary<string, AbstractMenuItem> MenuItems = new Dictionary<string, AbstractMenuItem>();

	//
	//
	// MonoSingleton implementation
	private static MenuManager _instance = null;
	
	public static MenuManager Instance
	{
		get {
			// Falls back to a scene search and then to a newly created object, so this getter does
			// not return null.
			if ( _instance == null )
			{
				_instance = FindObjectOfType<MenuManager>();
				
				if ( _instance == null )
				{
					_instance = new GameObject("MenuManagerForcedInstance").AddComponent<MenuManager>();
				}
			}
			return _instance;
		}
	}
	
    // Registers this object as the singleton instance if there is none yet
	void Awake()
	{		
		if ( _instance == null )
			_instance = this;
	}
	//
	//

	public void AddItem(AbstractMenuItem item)
	{
		// Duplicate names are rejected with a warning; the first item registered under a name
		// keeps it.
		if (!MenuItems.ContainsKey(item.MyName))
		{
			MenuItems.Add(item.MyName, item);
		}
		else
			Debug.LogWarning("MenuManager already contains item with name \"" + item.MyName + "\".");
	}

    public AbstractMenuItem GetItem(string itemName)
	{
		// Returns null instead of throwing when no item has that name.
		if (MenuItems.ContainsKey(itemName))
			return MenuItems[itemName];
		else
			return null;
	}
}
