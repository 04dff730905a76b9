/*
 * Holds one boolean state for a digital operator, with an ID numbered from a static counter shared
 * by all instances. Setting State always notifies listeners, under the name IsActive, even when
 * the value does not change.
 */
using System.ComponentModel;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Logic;

public class InternalDigitalState : INotifyPropertyChanged
{
    private static int _counter;
    private bool _state;

    public InternalDigitalState(UIOperatorWithDigitalState gatewithState)
    {
        Parent = gatewithState;
        ID = $"DigitalState_{_counter++}";
    }

    public UIOperatorWithDigitalState Parent { get; }

    public string ID { get; }

    public bool State
    {
        get => _state;
        set
        {
            _state = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsActive"));
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;
}
