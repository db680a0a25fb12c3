/*
 * Builds the paged copy of a method by re-parsing the same element and requiring a paging child.
 * It then appends "Paged" to the name and adds int pageNumber and pageSize parameters; pageSize
 * defaults to the element's defaultpagesize, so GetAll becomes GetAllPaged.
 */
using System.Xml;

namespace SOLRIFEN.Dataness.Readers.Xml.Files.Properties
{
    internal class PagedEntityMethod : EntityMethod
    {
        internal PagedEntityMethod(XmlElement method) : base(method)
        {
            if (Paging == null)
                throw new ArgumentNullException(nameof(Paging));

            Name += "Paged";
            Parameters.Add(new EntityMethodParameter("pageNumber", "int"));
            Parameters.Add(new EntityMethodParameter("pageSize", "int", Paging?.DefaultPageSize?.ToString()));
        }
    }
}
