/*
 * A member-less composite presentation event with an object payload; the type itself is the key
 * publishers and subscribers share.
 */
using System.Windows;
using Microsoft.Practices.Composite.Presentation.Events;
namespace GALRENIA.Modules.ModuleICode.Core
{
  public class ReadyEvent : CompositePresentationEvent<object>
  {
  }
}
