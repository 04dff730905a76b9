/*
 * Wraps one function interface node of the structure tree and reads its values lazily. The
 * constructor only keeps the node, and each getter reads its attribute or child node on first
 * access and caches the string in a private field. Later accesses return the cached field. A null
 * or empty value is never treated as cached, so such a value is read again on every access.
 */
using Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject;
using Ixrano.Taldanex.Infrastructure;
using System;

namespace Ixrano.RALSAVIA.Resource.FunctionObject
{

    /// <summary>
    ///     Represents a function interface.
    /// </summary>
    internal class FunctionInterface : IFunctionInterface
    {
        /// <summary>
        ///     Initializes the properties with values from the structure tree.
        /// </summary>
        public FunctionInterface(IPLC plc)
        {
            // No attribute is read here. Every value is fetched from this node by the getters
            // below, so the node is used for the object's whole lifetime.
            _plc = plc;
        }

        /// <summary>
        /// Reads the same Name attribute as Name but caches it in its own field, so the two
        /// properties return equal text while each does its own first read.
        /// </summary>
        public string FunctionInterfaceId
        {
            get
            {
                // An empty string counts as not yet read, so an empty Name attribute is looked up
                // again on each access rather than cached.
                if (string.IsNullOrEmpty(_functionInterfaceId))
                {
                    _functionInterfaceId = _plc.GetAttribute("Name").ToString();
                }

                return _functionInterfaceId;
            }
        }

        /// <summary>
        ///     Gets the name.
        /// </summary>
        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(_name))
                {
                    _name = _plc.GetAttribute("Name").ToString();
                }

                return _name;
            }
        }

        /// <summary>
        ///     Gets the name presentation.
        /// </summary>
        public string NamePresentation
        {
            get
            {
                if (string.IsNullOrEmpty(_namePresentation))
                {
                    _namePresentation = _plc.GetAttribute("NamePresentation").ToString();
                }

                return _namePresentation;
            }
        }

        /// <summary>
        ///     Gets the description.
        /// </summary>
        public string Description
        {
            get
            {
                if (string.IsNullOrEmpty(_description))
                {
                    _description = _plc.GetAttribute("Description").ToString();
                }

                return _description;
            }
        }

        /// <summary>
        ///     Gets the image name.
        /// </summary>
        public string Image
        {
            get
            {
                // Unlike the attribute getters, this one and ImageId, Fid and LowerFid search the
                // child nodes. Only the first child of the matching type is used, and the break
                // stops the scan there.
                if (!string.IsNullOrEmpty(_image))
                {
                    return _image;
                }

                // If no ImageRef child exists, _image stays null and the whole child list is
                // scanned again on the next access.
                foreach (var child in _plc.Children)
                {
                    if (child.Type == "ImageRef")
                    {
                        _image = child.GetAttribute("Image").ToString();
                        break;
                    }
                }

                return _image;
            }
        }

        /// <summary>
        ///     Gets the image identifier.
        /// </summary>
        public string ImageId
        {
            get
            {
                if (!string.IsNullOrEmpty(_imageId))
                {
                    return _imageId;
                }

                foreach (var child in _plc.Children)
                {
                    if (child.Type == "ImageRef")
                    {
                        // Uses the same first ImageRef child as Image, but takes its Name
                        // attribute instead of its Image attribute.
                        _imageId = child.GetAttribute("Name").ToString();
                        break;
                    }
                }

                return _imageId;
            }
        }

        /// <summary>
        ///     Gets the unique identifier for function.
        /// </summary>
        public string Fid
        {
            get
            {
                if (!string.IsNullOrEmpty(_fid))
                {
                    return _fid;
                }

                foreach (var child in _plc.Children)
                {
                    // Fid and LowerFid come from separate child nodes of types Fid and LowerFid,
                    // each taking that child's Name attribute.
                    if (child.Type == "Fid")
                    {
                        _fid = child.GetAttribute("Name").ToString();
                        break;
                    }
                }

                return _fid;
            }
        }

        /// <summary>
        ///     Gets the lower FID part.
        /// </summary>
        public string LowerFid
        {
            get
            {
                if (!string.IsNullOrEmpty(_lowerFid))
                {
                    return _lowerFid;
                }

                foreach (var child in _plc.Children)
                {
                    if (child.Type == "LowerFid")
                    {
                        _lowerFid = child.GetAttribute("Name").ToString();
                        break;
                    }
                }

                return _lowerFid;
            }
        }

        /// <summary>
        /// Only _plc is set at construction. Every other field starts null and is filled by its
        /// getter on its first non-empty read.
        /// </summary>
        private readonly IPLC _plc;
        private string _name;
        private string _namePresentation;
        private string _description;
        private string _lowerFid;
        private string _image;
        private string _fid;
        private string _imageId;
        private string _functionInterfaceId;

    }
}
