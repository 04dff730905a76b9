/*
 * Describes one entry in the library browser: its full path, display text, kind and an optional
 * description. Items order by display text, which LibraryViewModel uses when it sorts folders and
 * files.
 */
using System;
using Ixrano.RALSAVIA.Logic;

namespace Ixrano.RALSAVIA.Application.ViewModels.Library
{
    public class LibraryItemViewModel : IComparable<LibraryItemViewModel>
    {
        internal LibraryItemViewModel(String fullPath, String presentationText,
                                      LibraryItemType libraryItemType, String description = null)
        {
            LibraryItemType = libraryItemType;
            FullPath = fullPath;
            PresentationText = presentationText;
            Description = description;
        }

        public LibraryItemType LibraryItemType { get; set; }
        public String FullPath { get; set; }
        public String PresentationText { get; set; }
        public String Description { get; set; }

        public int CompareTo(LibraryItemViewModel other)
        {
            // Uses an invariant-culture comparison, so sorting does not depend on the user's
            // locale. String.Compare puts a null PresentationText before any non-null text.
            return String.Compare(PresentationText, other.PresentationText, StringComparison.InvariantCulture);
        }
    }
}
