/*
 * A composite presentation event with an object payload and no members; its type alone identifies
 * the channel.
 */
using System.Windows;
using Microsoft.Practices.Composite.Presentation.Events;
namespace GALRENIA.Modules.ModuleISOlayers.Core
{
  public class ActivateIdleEvent : CompositePresentationEvent<object>
  {
  }
}
