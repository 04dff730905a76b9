/*
 * Lets view models raise PropertyChanged either by a property name or by a lambda whose member
 * name is taken from the expression.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Ixrano.Taldanex.MVVMFramework.ViewModel
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged by name or by a property expression.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // Only the outermost member access counts: () => Name gives "Name", () => Name.Length
            // gives "Length", and a method call throws.
            var member = propertyExpression.Body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("Expected a property expression such as () => Property", "propertyExpression");
            }

            OnPropertyChanged(member.Member.Name);
        }
    }
}
