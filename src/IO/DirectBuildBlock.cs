/*
 * A Block filled only through its Add methods; InjectFieldsInto leaves the target block unchanged.
 */
namespace Melmedex.Prireza.CoreDotNet.IO
{
    public class DirectBuildBlock : Block
    {
        public DirectBuildBlock(string blockName)
            :base(blockName)
        {
        }


        public override void InjectFieldsInto(Block block)
        {
            // do nothing
        }
    }
}
