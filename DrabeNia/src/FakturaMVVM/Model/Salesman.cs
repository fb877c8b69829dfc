/*
 * Salesman with an id, a name and a default flag; ID and Name wrap private fields with no extra
 * logic.
 */
namespace FakturaMVVM.Model
{
    public class Salesman
    {
        private int Id;
        private string name;
        public int ID { get => Id; set => Id = value; }
        public string Name { get => name; set => name = value;  }
        public bool IsDefault { get; set; }
    }
}
