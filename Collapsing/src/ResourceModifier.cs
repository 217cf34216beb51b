/*
 * A named amount of a resource with a source label, listed in pay tiers and read as an operation's
 * grants; the parameterless constructor leaves Name and Source null and Amount at 0.
 */
namespace Collapsing
{
    public class ResourceModifier
    {

        private string name;

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        private double amount;

        public double Amount
        {
            get { return this.amount; }
            set { this.amount = value; }
        }

        private string source;

        public string Source
        {
            get { return this.source; }
            set { this.source = value; }
        }

        public ResourceModifier() { }

        public ResourceModifier(string name, double amount, string source)
        {
            this.Name = name;
            this.Amount = amount;
            this.Source = source;
        }


    }
}
