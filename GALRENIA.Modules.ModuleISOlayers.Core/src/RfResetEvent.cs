/*
 * A member-less composite presentation event carrying an object payload; subscribers select it
 * solely by this type.
 */
using System.Windows;
using Microsoft.Practices.Composite.Presentation.Events;
namespace GALRENIA.Modules.ModuleISOlayers.Core
{
  public class RfResetEvent : CompositePresentationEvent<object>
  {
  }
}
