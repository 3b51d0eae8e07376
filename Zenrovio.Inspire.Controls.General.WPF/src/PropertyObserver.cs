/*
 * Routes one source's property change notifications to handlers keyed by property name, where each
 * name is read from a lambda such as x => x.Name rather than typed as a string. The observer
 * subscribes to the source's event when a handler is registered while none are held, and
 * unsubscribes when the last one is removed. So an observer with no handlers leaves no
 * subscription behind. Each handler receives the source given to the constructor, not the event's
 * sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Watches the PropertyChanged event of one source and runs the handler registered for the property
    /// that changed (a change of every property, an empty name, runs all of them). Registering and
    /// unregistering return the observer, so calls can be chained. The source is listened to while at
    /// least one handler is registered.
    /// </summary>
    public class PropertyObserver<TPropertySource> where TPropertySource : INotifyPropertyChanged
    {
        private readonly TPropertySource _source;
        /// <summary>
        /// Holds one handler per property name; a second registration for the same name replaces
        /// the first.
        /// </summary>
        private readonly Dictionary<string, Action<TPropertySource>> _handlers = new Dictionary<string, Action<TPropertySource>>();

        public PropertyObserver(TPropertySource propertySource)
        {
            if (propertySource == null)
            {
                throw new ArgumentNullException(nameof(propertySource));
            }
            _source = propertySource;
        }

        public PropertyObserver<TPropertySource> RegisterHandler(Expression<Func<TPropertySource, object>> expression, Action<TPropertySource> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }
            // Subscribing only on the step up from zero handlers attaches the event handler once;
            // attaching it twice would run every handler twice per change.
            if (_handlers.Count == 0)
            {
                _source.PropertyChanged += OnPropertyChanged;
            }
            // The indexer overwrites any existing entry, so re-registering leaves the count
            // unchanged and adds no second subscription.
            _handlers[GetPropertyName(expression)] = handler;
            return this;
        }

        public PropertyObserver<TPropertySource> UnregisterHandler(Expression<Func<TPropertySource, object>> expression)
        {
            // Remove returns false for a name that was never registered, so that call changes
            // nothing and keeps the subscription.
            if (_handlers.Remove(GetPropertyName(expression)) && _handlers.Count == 0)
            {
                _source.PropertyChanged -= OnPropertyChanged;
            }
            return this;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null or empty name is the INotifyPropertyChanged way of saying that all properties
            // changed.
            if (string.IsNullOrEmpty(e.PropertyName))
            {
                // Looping over a copy lets a handler register or unregister handlers without
                // changing the dictionary while it is being enumerated, which would throw.
                foreach (Action<TPropertySource> handler in new List<Action<TPropertySource>>(_handlers.Values))
                {
                    handler(_source);
                }
            }
            else if (_handlers.TryGetValue(e.PropertyName, out Action<TPropertySource> handler))
            {
                handler(_source);
            }
        }

        private static string GetPropertyName(Expression<Func<TPropertySource, object>> expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            // A lambda returning object boxes a value-type property, so x => x.Count arrives as a
            // Convert UnaryExpression wrapping x.Count; unwrapping it reaches the member access.
            Expression body = expression.Body;
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            if (body is MemberExpression member)
            {
                // Only the last member is used, so x => x.A.B keys the handler as "B".
                return member.Member.Name;
            }
            // Method calls, constants and any other body that is not a member access end here.
            throw new ArgumentException("The expression must name a property of the source.", nameof(expression));
        }
    }
}
