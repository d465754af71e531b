/*
 * An empty event type with an object payload, looked up by this class in the event aggregator.
 */
using System.Windows;
using Microsoft.Practices.Composite.Presentation.Events;
namespace GALRENIA.Modules.ModuleISOlayers.Core
{
  public class RequestAEvent : CompositePresentationEvent<object>
  {
  }
}
