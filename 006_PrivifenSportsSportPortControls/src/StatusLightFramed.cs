using System.Windows;

namespace Privifen.Sports.SportPortControls
{
   /// <summary>
   /// Derived class to define a special version of the status light with its own default style.
   /// </summary>
   public class StatusLightFramed : StatusLight
   {
      public StatusLightFramed()
      {
         
      }

      static StatusLightFramed()
      {
         // With its own default style key, the theme supplies a separate template for this type.
         DefaultStyleKeyProperty.OverrideMetadata(typeof(StatusLightFramed), new FrameworkPropertyMetadata(typeof(StatusLightFramed)));
      }
   }
}
