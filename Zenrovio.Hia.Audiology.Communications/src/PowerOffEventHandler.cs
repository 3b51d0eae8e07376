/*
 * Event handler signature that passes PowerOffEventArgs along with the source object.
 */
using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    public delegate void PowerOffEventHandler(Object source, PowerOffEventArgs e);
}
