using Obvavia.Graph;
using Obvavia.LanguageModel.Operators;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Represents a Schema.
    /// </summary>
    public interface ISchema : Graph.ISchema, IErrorInformation
    {
        /// <summary>
        /// Retrieves an array of all operators that exist in this schema.
        /// </summary>
        IOperator[] Operators { get; }

        /// <summary>
        /// Retrieves an array of all inputs that exist in this schema.
        /// </summary>
        IInput[] Inputs { get; }

        /// <summary>
        /// Retrieves an array of all outputs that exist in this schema.
        /// </summary>
        IOutput[] Outputs { get; }

        /// <summary>
        /// Retrieves an array of all function objects that exist in this schema.
        /// </summary>
        IFunctionObject[] FunctionObjects { get; }

        /// <summary>
        /// Retrieves an array of all placeholder language items that exist in this schema.
        /// </summary>
        IPlaceholderLanguageItem[] PlaceholderLanguageItems { get; }

        /// <summary>
        /// Retrieves an array of all constants that exist in this schema.
        /// </summary>
        IConstant[] Constants { get; }

        /// <summary>
        /// Retrieves an array of all unique inputs in this schema.
        /// That is, each element in the array refers to a unique input object
        /// used within this schema. The objects in the array contain information
        /// about how they are connected.
        /// </summary>
        IInput[] UniqueInputs { get; }

        /// <summary>
        /// Retrieves an array of all unique outputs in this schema.
        /// That is, each element in the array refers to a unique output object
        /// used within this schema. The objects in the array contain information
        /// about how they are connected.
        /// </summary>
        IOutput[] UniqueOutputs { get; }

        ///<summary>
        /// Creates a new functional object inside this schema. A new functional object will be returned,
        /// the object must be added to the schema to be part of the schema. Do this by calling AddItem(item).
        /// </summary>
        /// <param name="objectType">The type of functional object to create.</param>
        /// <param name="identifier">The identifier of the functional object.</param>
        /// <returns>The newly created functional object that has already been added to the schema.</returns>
        IFunctionObject CreateAndAddFunctionObject(FunctionObjectType objectType, ushort identifier);

        /// <summary>
        /// Creates a new placeholder language item object inside this schema.
        /// Extending the flexibility when building the Schema by creating
        /// a object that can still be connected to other objects.
        /// </summary>
        /// <returns>The newly created placeholder language item object that has already been added to the schema.</returns>
        IPlaceholderLanguageItem CreateAndAddPlaceholderLanguageItem();

        /// <summary>
        /// Creates a new Constant inside this schema. A new constant will be returned,
        /// the object must be added to the schema to be part of the schema. Do this by calling AddItem(item).
        /// </summary>
        /// <param name="value">The value of the Constant.</param>
        /// <returns>The newly created Constant that has already been added to the schema.</returns>
        IConstant CreateAndAddConstant(int value);
    }
}
