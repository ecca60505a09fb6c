/*
 * Event data pairing an accessory button with the tag of its entry.
 */
using System;
using Xamarin.Forms;

namespace beldeLin.Controls
{ 
  public class AccessoryEventArgs : EventArgs
  {
    public AccessoryButton AccessoryCommand;
    public int EntryTag;
  }
}
