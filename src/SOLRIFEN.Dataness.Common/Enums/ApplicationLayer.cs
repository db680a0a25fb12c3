/*
 * Lists two application layers, data access and business logic.
 */
namespace SOLRIFEN.Dataness.Common.Enums;

public enum ApplicationLayer
{
    Dataaccess,
    BusinessLogic,
}
