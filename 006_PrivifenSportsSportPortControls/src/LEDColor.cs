namespace Privifen.Sports.SportPortControls
{
   // Feel free to add new colors if we need them for activity on ports; 
   // however replicate them in the StatusLight style.
   public enum LEDColor
   {
      /// <summary>
      /// None maps to a null Style, leaving StatusLight's default look.
      /// </summary>
      None,
      Red,
      Yellow,
      Green,
      Blue,
      Purple,
      White,
      Brown,
      Orange
   }
}
