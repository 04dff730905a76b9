namespace Ixrano.RALSAVIA.Infrastructure
{
    public static class ItemTypeMethods
    {
        /// <summary>
        /// This method should be used when the persistent regions have to be ignored.
        /// Example: The narrower versions of various types and connections with UI.
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns></returns>
        public static ItemType GetBaseItemType(ItemType itemType)
        {
            switch (itemType)
            {
                case ItemType.TOGGLEWITHPERSISTENT:
                    return ItemType.TOGGLE;

                case ItemType.SETRESETWITHPERSISTENT:
                    return ItemType.SETRESET;

                case ItemType.PUSHBUTTONWITHPERSISTENT:
                    return ItemType.PUSHBUTTON;

                default:
                    return itemType;
            }
        }

        /// <summary>
        /// This method is located in itemTypeMethods for convenience.
        /// Just to keep things together.
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns></returns>
        public static ItemType UpgradeItemType(ItemType itemType)
        {
            switch (itemType)
            {
                case ItemType.TOGGLE:
                    return ItemType.TOGGLEWITHPERSISTENT;

                case ItemType.SETRESET:
                    return ItemType.SETRESETWITHPERSISTENT;

                case ItemType.PUSHBUTTON:
                    return ItemType.PUSHBUTTONWITHPERSISTENT;

                default:
                    return itemType;
            }
        }
    }
}
