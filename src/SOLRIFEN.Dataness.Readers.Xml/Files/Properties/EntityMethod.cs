/*
 * Parses one method element into a name, return type, implementation, value type, modifier, query
 * text, parameters and optional cache and paging settings. The constructor reads attributes first,
 * then child elements, and rejects a method whose name is missing or blank. Unknown attributes and
 * child elements are ignored. PagedEntityMethod reuses this parsing through the base constructor
 * and then changes Name and Parameters, which is why those members are settable from the subclass.
 */
using SOLRIFEN.Dataness.Readers.Xml.Enums;
using System.Linq;
using System.Xml;

namespace SOLRIFEN.Dataness.Readers.Xml.Files.Properties
{
    public class EntityMethod
    {
        public string Name { get; protected set; }
        public EntityCache? Cache { get; set; }
        public string Query { get; private set; }
        /// <summary>
        /// List and Auto apply when the matching attribute is absent.
        /// </summary>
        public MethodReturnType? ReturnType { get; private set; } = MethodReturnType.List;
        public MethodImplementation? Implementation { get; private set; } = MethodImplementation.Auto;
        public string? ValueType { get; private set; }
        public string? Modifier { get; private set; }
        public IList<EntityMethodParameter> Parameters { get; private set; } = new List<EntityMethodParameter>();
        /// <summary>
        /// The internal setter lets DaneEntity clear Paging on the plain method after it adds the
        /// paged twin.
        /// </summary>
        public EntityPaging? Paging { get; internal set; }

        internal EntityMethod(XmlElement method)
        {
            Parse(method);

            // The check runs after parsing because the name comes from an attribute; a
            // whitespace-only name is rejected too.
            if (string.IsNullOrWhiteSpace(Name))
                throw new ArgumentException("Method name missing");
        }

        private void Parse(XmlElement method)
        {
            ProcessAttributes(method);

            ProcessChildren(method);
        }

        private void ProcessChildren(XmlElement method)
        {
            foreach (XmlElement child in method.ChildNodes.OfType<XmlElement>())
            {
                if (child.NodeType != XmlNodeType.Element)
                    continue;

                // Child names are matched case-sensitively. Parameters accumulate in document
                // order, while a repeated query, cache or paging child replaces the earlier one.
                switch (child.Name)
                {
                    case "param":
                        AddParameter(child);
                        break;

                    case "query":
                        Query = child.InnerText?.Trim();
                        break;

                    case "cache":
                        Cache = new EntityCache(child);
                        break;

                    case "paging":
                        Paging = new EntityPaging(child);
                        break;
                }
            }           
        }

        private void AddParameter(XmlElement child)
        {
            var paramName = child.GetAttribute("name");
            var paramType = child.GetAttribute("type");

            // Declared parameters never get a default value here. The value kind comes from the
            // type text: "int[]" gives Multiple, while "int" or a missing type gives Single.
            Parameters.Add(new EntityMethodParameter(paramName, paramType, null, GetParameterValueType(paramType)));
        }

        private EntityMethodParameterValueType GetParameterValueType(string type)
        {
            if(IsArrayType(type))
            {
                return EntityMethodParameterValueType.Multiple;
            }

            return EntityMethodParameterValueType.Single;
        }

        private bool IsArrayType(string type)
        {
            if(string.IsNullOrEmpty(type))
            {
                return false;
            }

            return type.EndsWith("[]");
        }

        private void ProcessAttributes(XmlElement method)
        {
            foreach (XmlAttribute attr in method.Attributes)
            {
                ProcessAttribute(attr);
            }
        }

        private void ProcessAttribute(XmlAttribute attr)
        {
            // Attribute names are matched case-sensitively. Enum.Parse ignores case but throws on
            // an unknown value, such as returntype="many".
            switch (attr.Name)
            {
                case "name":
                    Name = attr.Value;
                    break;

                case "returntype":
                    ReturnType = Enum.Parse<MethodReturnType>(attr.Value, true);
                    break;

                case "implementation":
                    Implementation = Enum.Parse<MethodImplementation>(attr.Value, true);
                    break;

                case "valuetype":
                    ValueType = attr.Value;
                    break;

                case "modifier":
                    Modifier = attr.Value;
                    break;

                default:
                    return;
            }
        }
    }
}
