/*
 * Looks up a vendor by its type in a list set in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class Vendors : MonoBehaviour 
{
	public List<Vendor> vendors = new List<Vendor>();
	
	/// <summary>
	/// Scans the list in order, so the first match wins; returns null when no vendor matches.
	/// </summary>
	public Vendor GetVendor( VendorType type )
	{
		foreach ( Vendor vendor in vendors )
		{
			if ( type == vendor.vendorType ) return vendor;
		}
		
		return null;
	}

	void Awake () 
	{
	    
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
