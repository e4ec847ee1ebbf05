/*
 * Relays cross-promo notifications to any attached handlers: callers invoke InitComplete,
 * ClickEvent, ShownEvent or ErrorEvent, and each raises its matching event with the argument it
 * was given, doing nothing when no handler is attached.
 */
using System;
using Dalmevan.Sauce.Internal.CrossPromo.Models;

namespace Dalmevan.Sauce.Internal.CrossPromo
{
    internal class EventManager
    {
        public delegate void InitEventHandler(string format);

        public delegate void EventHandler(AssetModel asset);

        public delegate void ErrorHandler(Exception message);

        public event InitEventHandler initComplete;
        public event EventHandler click;
        public event EventHandler shown;
        public event ErrorHandler error;

        public void InitComplete(string format)
        {
            // Raising an event with no subscribers would throw a NullReferenceException, so the
            // check turns that case into a no-op.
            if (initComplete != null)
            {
                initComplete(format);
            }
        }

        public void ClickEvent(AssetModel asset)
        {
            if (click != null)
            {
                click(asset);
            }
        }

        public void ShownEvent(AssetModel asset)
        {
            if (shown != null)
            {
                shown(asset);
            }
        }

        public void ErrorEvent(Exception message)
        {
            if (error != null)
            {
                error(message);
            }
        }
    }
}
