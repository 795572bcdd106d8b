/*
 * An empty class with only a public parameterless constructor.
 */
namespace Protocols
{
    public class PipelineHead 
    {
        public PipelineHead()
        {

        }      

    }
}
