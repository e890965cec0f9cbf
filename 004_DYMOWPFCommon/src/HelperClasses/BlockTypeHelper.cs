/*
 * Turns every EBlockType value into a wrapper that exposes the raw value and its localized
 * description. This lets a list of block types be shown with localized text.
 */
using System;
using System.Collections.Generic;
using DYMO.Common;

namespace DYMO.WPFCommon.HelperClasses
{
        public static class BlockTypeHelper
        {
            public static List<BlockTypeWrapper> CreateBlockTypeList()
            {
                List<BlockTypeWrapper> list = new List<BlockTypeWrapper>();
                // Enum.GetValues returns the values sorted by their underlying numbers, and that
                // sets the list order.
                foreach (EBlockType type in Enum.GetValues(typeof(EBlockType)))
                {
                    list.Add(new BlockTypeWrapper(type));
                }
                return list;
            }

            
        }

        public class BlockTypeWrapper
        {
            public EBlockType Block_Type
            {
                get;
                private set;
            }

            public BlockTypeWrapper(EBlockType type)
            {
                this.Block_Type = type;
            }

            public string Localized_Block_Type
            {
                get
                {
                    return Tools.GetLocalizedDescription(Block_Type);
                }
            }

            /// <summary>
            /// Because this returns the localized text, a control that displays the item without a
            /// member path also shows it localized.
            /// </summary>
            public override string ToString()
            {
                return Tools.GetLocalizedDescription(Block_Type);
            }
        }



} 
