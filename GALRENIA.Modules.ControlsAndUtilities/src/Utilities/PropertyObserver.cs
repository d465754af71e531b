using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace GALRENIA.Modules.ControlsAndUtilities.Utilities
{
    /// <summary>
    /// Calls a handler when a named property of a source raises PropertyChanged. The source holds
    /// the observer only weakly, so the observer lives as long as the field that keeps it.
    /// </summary>
    public class PropertyObserver<TPropertySource> where TPropertySource : INotifyPropertyChanged
    {
        #region Private Fields

        private readonly Dictionary<string, Action<TPropertySource>> m_handlers = new Dictionary<string, Action<TPropertySource>>();

        #endregion

        #region Constructor

        public PropertyObserver(TPropertySource propertySource)
        {
            WeakReference<PropertyObserver<TPropertySource>> weakObserver = new WeakReference<PropertyObserver<TPropertySource>>(this);
            PropertyChangedEventHandler onPropertyChanged = null;

            onPropertyChanged = (sender, e) =>
            {
                PropertyObserver<TPropertySource> observer;

                if (weakObserver.TryGetTarget(out observer))
                {
                    observer.OnPropertyChanged((TPropertySource)sender, e.PropertyName);
                }
                else
                {
                    ((INotifyPropertyChanged)sender).PropertyChanged -= onPropertyChanged;
                }
            };

            propertySource.PropertyChanged += onPropertyChanged;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Registers the handler for the property the expression names, e.g. n => n.KeyStoreChanged.
        /// </summary>
        public PropertyObserver<TPropertySource> RegisterHandler(Expression<Func<TPropertySource, object>> expression, Action<TPropertySource> handler)
        {
            Expression body = expression.Body;

            // A value-type property arrives boxed in a Convert node.
            if (body is UnaryExpression)
            {
                body = ((UnaryExpression)body).Operand;
            }

            m_handlers[((MemberExpression)body).Member.Name] = handler;

            return this;
        }

        #endregion

        #region Private Methods

        private void OnPropertyChanged(TPropertySource source, string propertyName)
        {
            Action<TPropertySource> handler;

            if (propertyName != null && m_handlers.TryGetValue(propertyName, out handler))
            {
                handler(source);
            }
        }

        #endregion
    }
}
