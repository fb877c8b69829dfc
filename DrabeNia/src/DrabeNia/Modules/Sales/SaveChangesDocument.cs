/*
 * Writes a sale and its related rows through the shared repository, in one of two ways chosen by
 * the ISaveSale implementation. SaveEditSale reconciles an existing sale: each item's and
 * payment's ItemState decides between add, update and delete, and its addresses are updated or
 * added. SaveNewSale adds everything as new, saving the sale first and stamping its Id into the
 * detail, payment and address rows. Both finish by calling SaveChanges on each repository they
 * touched.
 */
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Sales.Model;
using DrabeNia.Modules.Sales.ViewModel;
using System.Linq;
using AutoMapper;

namespace DrabeNia.Modules.Sales
{
    public class SaveEditSale : ISaveSale
    {
        private IRepository _repository;
        private IMapper _mapper;

        public SaveEditSale(IRepository repository, IMapper mapper)
        {
            _repository = repository;
            _mapper = mapper;
        }

        public void SaveDocument(SaleViewModel saleViewModel)
        {
            var sale = saleViewModel.Sale;
            var billingAddress = saleViewModel.Address;
            var deliveryAddress = saleViewModel.Delivery;

            _repository.SaleRepository.Update(sale);

            // Whether an address row already exists is decided by a lookup on sale Id and address
            // type, not by the address object held in the view model.
            if (_repository.AddressRepository.Collection.Where(s => s.DocumentId == sale.Id && s.TypeId == (int)AddressType.Billing).Any())
                _repository.AddressRepository.Update(billingAddress);
            else
                _repository.AddressRepository.Add(billingAddress);
            if (_repository.AddressRepository.Collection.Where(s => s.DocumentId == sale.Id && s.TypeId == (int)AddressType.Delivery).Any())
                _repository.AddressRepository.Update(deliveryAddress);
            else
            {
                // A delivery address that was never stored is added only when its name or data
                // holds text; with both empty or null, nothing is written.
                if (!string.IsNullOrEmpty(saleViewModel.Delivery.Name) || !string.IsNullOrEmpty(saleViewModel.Delivery.Data))
                    _repository.AddressRepository.Add(deliveryAddress);
            }

            // Lines without a product are skipped, but removed lines are appended unfiltered so
            // their deletions still reach the repository.
            var saleItems = saleViewModel.SaleItems.Where(s => s.Product != null)
                            .Concat<SaleItemDisplayModel>(saleViewModel.RemovedSaleItems);

            foreach (SaleItemDisplayModel item in saleItems)
            {
                var saleItemModel = _mapper.Map<SaleDetailModel>(item);

                // Only new lines get the sale Id assigned. Unchanged lines are updated just like
                // Changed ones, and any other state is ignored.
                if (item.State == ItemState.Added)
                {
                    saleItemModel.SaleId = sale.Id;
                    _repository.SaleDetailRepository.Add(saleItemModel);
                }
                else if (item.State == ItemState.Changed || item.State == ItemState.Unchanged)
                    _repository.SaleDetailRepository.Update(saleItemModel);
                else if (item.State == ItemState.Removed)
                    _repository.SaleDetailRepository.Delete(saleItemModel);
            }

            // Unlike sale lines, Unchanged payments are left alone; only Added, Changed and
            // Removed payments touch the repository.
            foreach (var payment in saleViewModel.SalePayments.Concat<SalePaymentDisplayModel>(saleViewModel.RemovedPayments))
            {
                if (payment.State == ItemState.Added)
                {
                    _repository.SalePaymentRepository.Add(payment.Payment);
                }
                else if (payment.State == ItemState.Changed)
                {
                    _repository.SalePaymentRepository.Update(payment.Payment);
                }
                else if (payment.State == ItemState.Removed)
                {
                    _repository.SalePaymentRepository.Delete(payment.Payment);
                }
            }

            // Each repository is saved separately: the sale first, then addresses, lines and
            // payments.
            _repository.SaleRepository.SaveChanges();
            _repository.AddressRepository.SaveChanges();
            _repository.SaleDetailRepository.SaveChanges();
            _repository.SalePaymentRepository.SaveChanges();
        }
    }

    public class SaveNewSale : ISaveSale
    {
        private IRepository _repository;
        private IMapper _mapper;

        public SaveNewSale(IRepository repository, IMapper mapper)
        {
            _repository = repository;
            _mapper = mapper;
        }

        public void SaveDocument(SaleViewModel saleViewModel)
        {
            var sale = saleViewModel.Sale;
            // The sale is added and saved on its own before anything else, so it exists before the
            // rows that copy its Id below.
            _repository.SaleRepository.Add(sale);
            _repository.SaleRepository.SaveChanges();

            // Fee items from the custom fees view model are stored as ordinary sale lines, and
            // rows without a product from either source are dropped. Every remaining line is
            // added, whatever its state.
            var saleItems = saleViewModel.SaleItems.Concat<SaleItemDisplayModel>(saleViewModel.CustomFeesViewModel.FeeItems).Where(s => s.Product != null);

            foreach (var item in saleItems)
            {
                var saleItemModel = _mapper.Map<SaleDetailModel>(item);
                saleItemModel.SaleId = sale.Id;
                _repository.SaleDetailRepository.Add(saleItemModel);
            }

            foreach (var payment in saleViewModel.SalePayments)
            {
                payment.Payment.SaleId = sale.Id;
                _repository.SalePaymentRepository.Add(payment.Payment);
            }

            saleViewModel.Address.DocumentId = sale.Id;
            _repository.AddressRepository.Add(saleViewModel.Address);
            // Same rule as when editing: the delivery address is stored only if its name or data
            // is non-empty.
            if (!string.IsNullOrEmpty(saleViewModel.Delivery.Name) || !string.IsNullOrEmpty(saleViewModel.Delivery.Data))
            {
                saleViewModel.Delivery.DocumentId = sale.Id;
                _repository.AddressRepository.Add(saleViewModel.Delivery);
            }

            // The sale was already saved above, so only the three child repositories are saved
            // here.
            _repository.AddressRepository.SaveChanges();
            _repository.SaleDetailRepository.SaveChanges();
            _repository.SalePaymentRepository.SaveChanges();
        }
    }
}
