/*
 * Lists six entity kinds, from factory to validator.
 */
namespace SOLRIFEN.Dataness.Common.Enums;

public enum EntityType
{
    Factory,
    Service,
    Repository,
    Item,
    ItemCollection,
    Validator
}
