namespace Privifen.Sports.SportPortControls
{
   /// <summary>
   /// An enumeration indicating whether the status light is on or off.
   /// </summary>
   public enum LEDState
   {
      /// <summary>
      /// StatusLight sets Off when a port detaches and On when one attaches.
      /// </summary>
      Off,
      On
   }
}
