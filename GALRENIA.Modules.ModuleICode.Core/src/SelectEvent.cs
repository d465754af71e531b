/*
 * An empty event type carrying an object payload; publishers and subscribers find it by this type
 * alone.
 */
using System.Windows;
using Microsoft.Practices.Composite.Presentation.Events;
namespace GALRENIA.Modules.ModuleICode.Core
{
  public class SelectEvent : CompositePresentationEvent<object>
  {
  }
}
