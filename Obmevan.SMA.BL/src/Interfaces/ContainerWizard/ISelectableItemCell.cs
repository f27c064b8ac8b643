/*
 * Contract for an item that exposes one event whose payload is any object.
 */
using System;

namespace Obmevan.SMA.BL.Interfaces.ContainerWizard
{
    public interface ISelectableItemCell
    {
        event EventHandler<object> PrimaryEventRaised;
    }
}
