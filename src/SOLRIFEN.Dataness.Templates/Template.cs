/*
 * Lists the code templates, one enum member per template text file. Each member carries a
 * TemplateDataAttribute giving its TemplateType. DatanessTemplates reads that attribute by
 * reflection on the member name and builds a descriptor whose Filename is the member name plus
 * .txt. The block comments only group members for reading; the kind that is used is the one in
 * each attribute.
 */
namespace SOLRIFEN.Dataness.Templates
{
    /// <summary>
    /// Keeps track of the different templates.
    /// </summary>
    public enum Template
    {
        /* Classes */
        [TemplateData(TemplateType.Class)] DA_BaseRepository,
        /// <summary>
        /// Members take implicit values in declaration order, with DA_BaseRepository at 0 and this
        /// one at 1, so inserting a member anywhere shifts the number of every member after it.
        /// </summary>
        [TemplateData(TemplateType.Class)] DA_BaseEntityRepository,
        [TemplateData(TemplateType.Class)] DA_EntityRepository,
        [TemplateData(TemplateType.Class)] BL_BaseFactory,
        [TemplateData(TemplateType.Class)] BL_BaseEntityFactory,
        /// <summary>
        /// The file stem is the member name exactly as written, so BL_EntityFactory is loaded from
        /// BL_EntityFactory.txt, and renaming a member means renaming its file too.
        /// </summary>
        [TemplateData(TemplateType.Class)] BL_EntityFactory,
        [TemplateData(TemplateType.Class)] BL_BaseService,
        [TemplateData(TemplateType.Class)] BL_BaseEntityService,
        [TemplateData(TemplateType.Class)] BL_BaseEntityService_ForViews,
        [TemplateData(TemplateType.Class)] BL_EntityService,
        [TemplateData(TemplateType.Class)] BL_BaseItem,
        [TemplateData(TemplateType.Class)] BL_BaseEntityItem,
        [TemplateData(TemplateType.Class)] BL_EntityItem,
        [TemplateData(TemplateType.Class)] BL_BaseItemCollection,
        [TemplateData(TemplateType.Class)] BL_BaseEntityItemCollection,
        [TemplateData(TemplateType.Class)] BL_EntityItemCollection,
        /// <summary>
        /// Grouping follows the block comments, not the DA_ or BL_ prefix: DA_DBFactory sits among
        /// BL_ members and gets TemplateType.Class from its own attribute.
        /// </summary>
        [TemplateData(TemplateType.Class)] DA_DBFactory,
        [TemplateData(TemplateType.Class)] DA_UpdatedField,
        [TemplateData(TemplateType.Class)] BL_CacheWrapper,
        [TemplateData(TemplateType.Class)] BL_CacheImplementation,
        [TemplateData(TemplateType.Class)] BL_CacheKey,
        [TemplateData(TemplateType.Class)] BL_CacheKeyStorage,
        [TemplateData(TemplateType.Class)] BL_ItemCollectionExtensions,
        [TemplateData(TemplateType.Class)] BL_ColumnValidationError,
        [TemplateData(TemplateType.Class)] BL_ValidationRules,
        [TemplateData(TemplateType.Class)] BL_Validator,
        [TemplateData(TemplateType.Class)] BL_BaseEntityValidator,
        [TemplateData(TemplateType.Class)] BL_EntityValidator,
        [TemplateData(TemplateType.Class)] BL_ValidationException,

        /* Interfaces */
        [TemplateData(TemplateType.Interface)] BL_Interfaces_Item_Readonly,
        /// <summary>
        /// Interface templates appear in this block and again in the hashing block further down;
        /// both get TemplateType.Interface from their attributes.
        /// </summary>
        [TemplateData(TemplateType.Interface)] BL_Interfaces_ICache,
        [TemplateData(TemplateType.Interface)] BL_IValidator,
        [TemplateData(TemplateType.Interface)] BL_Interfaces_IBaseEntityService,
        [TemplateData(TemplateType.Interface)] BL_Interfaces_IEntityService,

        /* Methods */
        [TemplateData(TemplateType.Method)] DA_BaseEntityRepository_DataLoadList,
        /// <summary>
        /// Method templates also span two blocks: this one and the two hashing validators near the
        /// end.
        /// </summary>
        [TemplateData(TemplateType.Method)] DA_BaseEntityRepository_DataLoadSingle,
        [TemplateData(TemplateType.Method)] DA_BaseEntityRepository_ValueLoadList,
        [TemplateData(TemplateType.Method)] DA_BaseEntityRepository_ValueLoadSingle,
        [TemplateData(TemplateType.Method)] BL_BaseEntityService_DataLoadAbstractListMethod,
        [TemplateData(TemplateType.Method)] BL_BaseEntityService_DataLoadAbstractMethod,
        [TemplateData(TemplateType.Method)] BL_BaseEntityService_DataLoadListMethod,
        [TemplateData(TemplateType.Method)] BL_BaseEntityService_DataLoadMethod,
        [TemplateData(TemplateType.Method)] BL_BaseEntityService_ValueLoadAbstractListMethod,
        [TemplateData(TemplateType.Method)] BL_BaseEntityService_ValueLoadAbstractMethod,
        [TemplateData(TemplateType.Method)] BL_BaseEntityService_ValueLoadListMethod,
        [TemplateData(TemplateType.Method)] BL_BaseEntityService_ValueLoadMethod,
        [TemplateData(TemplateType.Method)] BL_BaseEntityService_CachedItemLoadAbstractListMethod,
        [TemplateData(TemplateType.Method)] BL_BaseEntityService_CachedItemLoadAbstractMethod,
        [TemplateData(TemplateType.Method)] BL_BaseEntityService_CachedItemLoadListMethod,
        [TemplateData(TemplateType.Method)] BL_BaseEntityService_CachedItemLoadMethod,
        [TemplateData(TemplateType.Method)] BL_BaseEntityService_CachedValueLoadAbstractListMethod,
        [TemplateData(TemplateType.Method)] BL_BaseEntityService_CachedValueLoadAbstractMethod,
        [TemplateData(TemplateType.Method)] BL_BaseEntityService_CachedValueLoadListMethod,
        [TemplateData(TemplateType.Method)] BL_BaseEntityService_CachedValueLoadMethod,
        [TemplateData(TemplateType.Method)] BL_IBaseEntityService_DataLoadListMethod,
        [TemplateData(TemplateType.Method)] BL_IBaseEntityService_DataLoadMethod,
        [TemplateData(TemplateType.Method)] BL_IBaseEntityService_ValueLoadListMethod,
        [TemplateData(TemplateType.Method)] BL_IBaseEntityService_ValueLoadMethod,
        [TemplateData(TemplateType.Method)] BL_IBaseEntityService_CachedItemLoadListMethod,
        [TemplateData(TemplateType.Method)] BL_IBaseEntityService_CachedItemLoadMethod,
        [TemplateData(TemplateType.Method)] BL_IBaseEntityService_CachedValueLoadListMethod,
        [TemplateData(TemplateType.Method)] BL_IBaseEntityService_CachedValueLoadMethod,
        [TemplateData(TemplateType.Method)] BL_ItemCollectionExtensions_Method,
        /// <summary>
        /// Descriptor lookups are cached per member, so each of these is reflected over at most
        /// once per process.
        /// </summary>
        [TemplateData(TemplateType.Method)] DA_BaseEntityRepository_SaveModel,
        [TemplateData(TemplateType.Method)] DA_BaseEntityRepository_Insert,
        [TemplateData(TemplateType.Method)] DA_BaseEntityRepository_Update,
        [TemplateData(TemplateType.Method)] DA_BaseEntityRepository_Delete,
        [TemplateData(TemplateType.Method)] DA_BaseEntityRepository_LoadSingle,
        [TemplateData(TemplateType.Method)] BL_BaseEntityValidator_AddRule_Call,

        /* Properties */
        [TemplateData(TemplateType.Property)] BL_BaseEntityItem_IsLoaded,
        /// <summary>
        /// These are the only members tagged TemplateType.Property.
        /// </summary>
        [TemplateData(TemplateType.Property)] BL_BaseEntityItem_Property,
        [TemplateData(TemplateType.Property)] BL_BaseEntityItem_Property_WithCast,
        [TemplateData(TemplateType.Property)] BL_BaseEntityItem_Property_PrimaryKey,
        [TemplateData(TemplateType.Property)] BL_BaseEntityItem_Property_Hashed,
        [TemplateData(TemplateType.Property)] BL_BaseEntityItem_Property_HashedWithSalt,
        [TemplateData(TemplateType.Property)] BL_BaseEntityItem_Property_ForView,
        [TemplateData(TemplateType.Property)] BL_BaseEntityItem_Property_ForView_WithCast,

        /* General */
        [TemplateData(TemplateType.General)] Field,
        /// <summary>
        /// GetMethodArgument renders this member only when the default value is null, filling TYPE
        /// and NAME and setting DEFAULTVALUE to an empty string.
        /// </summary>
        [TemplateData(TemplateType.General)] MethodArgument,
        /// <summary>
        /// Chosen by GetMethodArgument for any non-null default value, including an empty string.
        /// </summary>
        [TemplateData(TemplateType.General)] MethodArgument_WithDefaultValue,
        /// <summary>
        /// GetDefaultProperty fills MODIFIER, TYPENAME and NAME here, the same placeholders
        /// GetField uses for Field.
        /// </summary>
        [TemplateData(TemplateType.General)] Property_Get_Set,
        /// <summary>
        /// GetNamespaceReference fills only the NAMESPACE placeholder.
        /// </summary>
        [TemplateData(TemplateType.General)] Namespace_Reference,
        [TemplateData(TemplateType.General)] VariableCast,
        /// <summary>
        /// GetReadOnlyInterfaceProperty fills TYPENAME and NAME; unlike GetDefaultProperty, it
        /// supplies no MODIFIER.
        /// </summary>
        [TemplateData(TemplateType.General)] ReadOnlyInterface_Property,

        /* DB conversion */
        [TemplateData(TemplateType.DB)] Field_Set_From_DataReader,
        /// <summary>
        /// The four members of this block are the only ones tagged TemplateType.DB.
        /// </summary>
        [TemplateData(TemplateType.DB)] Field_Set_From_DataReader_Nullable,
        [TemplateData(TemplateType.DB)] Add_Property_To_Command,
        [TemplateData(TemplateType.DB)] Add_Properties_To_Command,

        /* Enums */
        [TemplateData(TemplateType.Enum)] BL_CacheExpirationType,

        /* Partial */
        [TemplateData(TemplateType.Partial)] BL_BaseEntityService_Crud,
        /// <summary>
        /// The Partial and Enum kinds each cover one short block: the three Partial members here
        /// and the single Enum member above.
        /// </summary>
        [TemplateData(TemplateType.Partial)] DA_BaseEntityRepository_Events,
        [TemplateData(TemplateType.Partial)] BL_BaseEntityService_Events,

        /* Hashing Algorithms */
        [TemplateData(TemplateType.Interface)] BL_Interfaces_IHashingAlgorithm,
        /// <summary>
        /// Despite the shared block comment, each hashing entry is tagged individually: the
        /// interface above is TemplateType.Interface and the providers here are TemplateType.Class.
        /// </summary>
        [TemplateData(TemplateType.Class)] BL_HashingProvider,
        [TemplateData(TemplateType.Class)] BL_HashingProvider_Base,
        [TemplateData(TemplateType.Class)] BL_HashingProvider_MD5,
        [TemplateData(TemplateType.Class)] BL_HashingProvider_SHA1,
        [TemplateData(TemplateType.Class)] BL_HashingProvider_SHA256,
        [TemplateData(TemplateType.Class)] BL_HashingProvider_SHA384,
        [TemplateData(TemplateType.Class)] BL_HashingProvider_SHA512,

        /// <summary>
        /// These two are tagged TemplateType.Method even though they follow the hashing classes.
        /// </summary>
        [TemplateData(TemplateType.Method)] BL_BaseEntityItem_ValidateHashed,
        [TemplateData(TemplateType.Method)] BL_BaseEntityItem_ValidateHashedWithSalt,

        /// <summary>
        /// DA_Model and DA_ModelCollection come after the hashing block yet are Class templates,
        /// because only their attributes decide the kind.
        /// </summary>
        [TemplateData(TemplateType.Class)] DA_Model,
        [TemplateData(TemplateType.Class)] DA_ModelCollection,
    }
}
