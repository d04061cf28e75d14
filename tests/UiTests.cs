/*
 * Checks UI feedback through the "[ui]" lines that the host prints in command output and through
 * the state of UI components. It covers message bubble timing, counter visibility and the icon
 * jump, the inventory HUD slots and icon, and the material swaps on hover.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests : SceneObjectTest
{
	[Fact]
	public void MessageBubbleShowsThenFadesAfterThreeSeconds ()
	{
		Run ("click 0");
		Put<InventoryPickup> ("Props/Treasures/Key");
		Run ("frames 1");
		Assert.Contains ("[ui] Message: Found a key", Run ("interact Key"));
		MessageBubble bubble = MessageUI.instance.bubble;
		Run ("frames 5");
		// Five frames after the message, the bubble rests at local y 0.
		Assert.Equal (0, bubble.transform.localPosition.y, 3);
		// For the next 140 frames nothing is printed and the text stays fully opaque. Fifty frames
		// later the graphics are partly faded, and within 40 more the message is hidden.
		Assert.Equal ("", Run ("frames 140"));
		Assert.True (bubble.text.color.a >= 1);
		Run ("frames 50");
		Assert.InRange (bubble.graphics [0].color.a, 0.01f, 0.99f);
		Assert.Contains ("[ui] Message: (hidden)", Run ("frames 40"));
	}

	[Fact]
	public void CounterShowsItsNumberAndItsIconJumps ()
	{
		Run ("click 0");
		CollectiblesInventory inventory = CollectiblesInventory.instance;
		Counter keys = inventory.connectedCounters [0].counter;
		// The console is captured so the warning for subtracting an item never held can be read.
		TextWriter console = Console.Out, log = new StringWriter ();
		Console.SetOut (log);
		inventory.SubtractItem (CollectibleItemType.Key);
		Console.SetOut (console);
		Assert.Contains ("Tried to subtract from item that didn't exist", log.ToString ());
		Run ("frames 30");
		float baseY = keys.icon.localPosition.y;
		inventory.AddItem (CollectibleItemType.Key, 2);
		// Fourteen frames after adding 2 keys, the icon is 20 units above its base. It settles
		// back within 20 more frames.
		Assert.Contains ("[ui] Keys: 2", Run ("frames 14"));
		Assert.Equal (baseY + 20, keys.icon.localPosition.y, 1);
		Run ("frames 20");
		Assert.Equal (baseY, keys.icon.localPosition.y, 3);

		keys.invisibleIfZero = true;
		// Taking 5 from the 2 held hides the counter. The next add shows 1, so the count had not
		// gone to -3.
		inventory.SubtractItem (CollectibleItemType.Key, 5);
		Assert.Contains ("[ui] Keys: (hidden)", Run ("frames 1"));
		inventory.AddItem (CollectibleItemType.Key);
		Assert.Contains ("[ui] Keys: 1", Run ("frames 1"));
	}

	[Fact]
	public void InventoryHudShowsItemsAroundTheSelectionAndItsIcon ()
	{
		InventoryHUD hud = InventoryHUD.instance;
		// With (3, 1, 2), one slot above is shown in grey and one below in white, the frame is
		// white and the health icon is shown.
		hud.UpdateInventory (3, 1, 2, InventoryHUD.InventoryIcon.Health);
		Assert.True (hud.itemsAbove [0].gameObject.activeSelf);
		Assert.False (hud.itemsAbove [1].gameObject.activeSelf);
		Assert.Equal (Color.grey, hud.itemsAbove [0].color);
		Assert.True (hud.itemsBelow [0].gameObject.activeSelf);
		Assert.False (hud.itemsBelow [1].gameObject.activeSelf);
		Assert.Equal (Color.white, hud.itemsBelow [0].color);
		Assert.Equal (Color.white, hud.frame.color);
		Assert.Same (hud.healthIcon, hud.inventoryIcon.sprite);

		// With (2, 1, 1), the frame turns grey and no slot above is shown.
		hud.UpdateInventory (2, 1, 1, InventoryHUD.InventoryIcon.Throw);
		Assert.Equal (Color.grey, hud.frame.color);
		Assert.False (hud.itemsAbove [0].gameObject.activeSelf);
		Assert.Same (hud.throwIcon, hud.inventoryIcon.sprite);
		Assert.True (hud.inventoryIcon.gameObject.activeSelf);

		// With (1, 0, -1) and no icon, the icon and the lower slot are hidden.
		hud.UpdateInventory (1, 0, -1, InventoryHUD.InventoryIcon.None);
		Assert.False (hud.inventoryIcon.gameObject.activeSelf);
		Assert.False (hud.itemsBelow [0].gameObject.activeSelf);
	}

	[Fact]
	public void HoverSwapsMaterialsKeepingTheFirstColour ()
	{
		Run ("click 0");
		Run ("goto 4 0 1");
		Present present = Near<Present> ("Present");
		Renderer box = present.mainRecolor.GetComponent<Renderer> ();
		Renderer bow = present.transform.GetChild (1).GetComponent<Renderer> ();
		Color color = box.material.color;
		Run ("hover Present on");
		// Hovering swaps the box to Hover plus HoverOutline and keeps its colour, while the bow
		// uses Blank. Unhovering gives NonHover with the same colour.
		Assert.Equal (new[] { "Hover", "HoverOutline" }, Array.ConvertAll (box.materials, m => m.name));
		Assert.Equal (color, box.materials [0].color);
		Assert.Equal ("Blank", bow.sharedMaterial.name);
		Run ("hover Present off");
		Assert.Equal ("NonHover", box.materials [0].name);
		Assert.Equal (color, box.materials [0].color);

		// With customFirstMaterial set, hovering keeps the existing first material object and only
		// adds the outline.
		present.GetComponent<HighlightInteractable> ().customFirstMaterial = true;
		Material first = box.materials [0];
		Run ("hover Present on");
		Assert.Same (first, box.materials [0]);
		Assert.Equal ("HoverOutline", box.materials [1].name);
	}
}
