/*
 * Another empty composite presentation event with an object payload, distinguished from the others
 * only by its type.
 */
using System.Windows;
using Microsoft.Practices.Composite.Presentation.Events;
namespace GALRENIA.Modules.ModuleICode.Core
{
  public class StayQuiet : CompositePresentationEvent<object>
  {
  }
}
