/*
 * Error records that each get a fresh GUID string when constructed and keep the error codes they
 * were given. Program-level errors hold nothing more, while item-level errors also keep the
 * affected item and the name and alias of its schema.
 */
using System.Collections.Generic;
using Ixrano.RALSAVIA.Infrastructure.Resource;

namespace Ixrano.RALSAVIA.Logic;

public abstract class ErrorData
{
    public ErrorData(IEnumerable<IErrorCode> errorCodes)
    {
        Guid = System.Guid.NewGuid().ToString();
        ErrorCodes = errorCodes;
    }

    public string Guid { get; }

    public IEnumerable<IErrorCode> ErrorCodes { get; }
}

public class BicProgramErrorData : ErrorData
{
    /// <inheritdoc />
    public BicProgramErrorData(IEnumerable<IErrorCode> errorCodes)
        : base(errorCodes)
    {
    }
}

public class ItemErrorData : ErrorData
{
    /// <inheritdoc />
    public ItemErrorData(Interface.IErrorData affectedItem, IEnumerable<IErrorCode> errorCodes, string schemaName,
        string schemaNameAlias)
        : base(errorCodes)
    {
        AffectedItem = affectedItem;
        SchemaName = schemaName;
        SchemaNameAlias = schemaNameAlias;
    }

    public Interface.IErrorData AffectedItem { get; }

    public string SchemaName { get; }
    public string SchemaNameAlias { get; }
}
