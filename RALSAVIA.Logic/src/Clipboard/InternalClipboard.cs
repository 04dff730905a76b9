/*
 * The editor's own clipboard: the copied blocks, wires and texts of a scheme in their saved form,
 * so that they can be pasted into any scheme of the open project (also after the copied blocks
 * were deleted). One per process.
 */
using System;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;

namespace Ixrano.RALSAVIA.Logic.Clipboard
{
    public class InternalClipboard
    {
        private static readonly Lazy<InternalClipboard> _instance = new Lazy<InternalClipboard>(() => new InternalClipboard());

        private InternalClipboard()
        {
        }

        public static InternalClipboard Instance => _instance.Value;

        /// <summary>The copied part of a scheme, or null.</summary>
        public ISLogicDiagram Content { get; private set; }

        /// <summary>How many times the content was pasted; each paste is placed a little further away.</summary>
        public int PasteCount { get; set; }

        public bool HasItem => Content != null && Content.Items != null && Content.Items.Count > 0;

        public void SetContent(ISLogicDiagram content)
        {
            Content = content;
            PasteCount = 0;
        }

        public void Clear()
        {
            Content = null;
            PasteCount = 0;
        }
    }
}
