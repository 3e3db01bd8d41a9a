/*
 * A singleton that logs a placement and requests content for it through Upsight.Sdk, passing the
 * enum member's name.
 */
using UnityEngine;

public class UpsightController : SingletonBehaviour<UpsightController> {
	public void DoPlacement(UpsightPlacement placement)
	{
		GlitchDebug.Log("UpsightController.DoPlacement " + placement, "info");
		Upsight.Sdk.RequestContent(placement.ToString());
	}
}
