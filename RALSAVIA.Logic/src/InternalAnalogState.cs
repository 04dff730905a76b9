/*
 * Holds an analog operator's value as a measure with a unit, starting at zero dimensionless. State
 * and Unit each rebuild the measure, then notify the parent operator and listeners. Update sets
 * both at once and can skip those notifications.
 */
using System;
using System.ComponentModel;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.Units;
using Ixrano.Units.Interface;

namespace Ixrano.RALSAVIA.Logic;

public class InternalAnalogState : INotifyPropertyChanged
{
    private static int _counter;
    private Measure _state;

    public InternalAnalogState(UIOperatorWithAnalogState gatewithState)
    {
        Parent = gatewithState;
        ID = $"AnalogState_{_counter++}";
        _state = Project.Instance.UnitSystem.Dimensionless.Zero;
    }

    public UIOperatorWithAnalogState Parent { get; }

    public string ID { get; }

    /// <summary>
    /// Reading casts the decimal to int, which truncates toward zero, so 2.9 gives 2; writing keeps
    /// the current unit.
    /// </summary>
    public int State
    {
        get => (int)_state.Value.ToDecimal();
        set
        {
            _state = (Fraction)value * _state.Unit.One;
            Parent.OnStateUpdated();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AnalogState"));
        }
    }

    public Unit Unit
    {
        get => _state.Unit;
        // If the unit is null or belongs to a different quantity, the raw number is kept and only
        // the unit changes. A unit of the same quantity takes _state[value] instead.
        set
        {
            if (value != _state.Unit)
            {
                if (value is null)
                {
                    _state = _state.Value * Project.Instance.UnitSystem.Dimensionless.One;
                }
                else if (_state.Unit.PhysicalQuantity != value.PhysicalQuantity)
                {
                    _state = _state.Value * value.One;
                }
                else
                {
                    _state = _state[value];
                }

                Parent.OnStateUpdated();
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AnalogState"));
            }
        }
    }

    public void Update(int value, Unit unit, bool updateParent = true)
    {
        _state = (Fraction)value * (unit?.One ?? Project.Instance.UnitSystem.Dimensionless.One);
        if (updateParent)
        {
            Parent.OnStateUpdated();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AnalogState"));
        }

    }

    public Measure ToMeasure() => _state;

    /// <summary>
    /// Rounded to three places, so 1.23456 shows as 1.235.
    /// </summary>
    public decimal PresentationValue => Math.Round((decimal)_state[PresentationUnit ?? Unit], 3);
    public Unit PresentationUnit => Unit;
    public string UnitPresentation =>
        (PresentationUnit is null ? null : UnitManager.GetPresentationName(PresentationUnit)) ??
        (Unit is null ? null : UnitManager.GetPresentationName(Unit));

    public event PropertyChangedEventHandler? PropertyChanged;
}
