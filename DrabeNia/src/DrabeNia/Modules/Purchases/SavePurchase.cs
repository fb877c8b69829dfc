/*
 * Writes a purchase through the repositories. SaveNewPurchase inserts the header, its detail
 * lines, payments and addresses. SaveEditPurchase queues an add, update or delete for each line
 * and payment according to its ItemState. SaveSupplierAndPurchasePrice records the purchase's
 * customer as supplier of each stock product and, depending on the configured costing method,
 * recomputes its cost. SaveNewPurchase saves the header first because details, payments and
 * addresses need its generated Id; the other repositories call SaveChanges only at the end of each
 * method.
 */
using System;
using System.Linq;
using AutoMapper;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Purchases.ViewModel;

namespace DrabeNia.Modules.Purchases
{
	public class SavePurchase : ISavePurchase
	{
		protected IRepository _repository;
		protected IMapper _mapper;
		protected ISettings _settings;

		public SavePurchase(IRepository repository, IMapper mapper, ISettings settings)
		{
			_repository = repository;
			_mapper = mapper;
			_settings = settings;
		}

		public void SaveSupplierAndPurchasePrice(PurchaseViewModel purchaseViewModel)
		{
			// True when any stored purchase has a larger Id than this one; in that case costs are
			// left as they are and only the supplier link is written.
			bool isCurrentSale = _repository.PurchaseRepository.Collection.Any(x => x.Id > purchaseViewModel.Purchase.Id);

			// Only items of type Product get a supplier record; other product types are skipped.
			foreach (var item in purchaseViewModel.PurchaseItems.Where(s => s.Product.TypeId == (int)ProductType.Product))
			{
				// Each product keeps a single supplier record, so an existing one is reassigned to
				// this customer rather than a second one being created.
				var supplierModel = _repository.SupplierRepository.Collection.Where(s => s.ProductId == item.Product.Id).FirstOrDefault();

				if (supplierModel == null)
				{
					supplierModel = new SupplierModel
					{
						CustomerId = purchaseViewModel.Customer.Id,
						ProductId = item.Product.Id
					};
				}
				else
				{
					supplierModel.CustomerId = purchaseViewModel.Customer.Id;
				}

				// Manual leaves the cost unchanged here; only moving average and last purchase
				// recompute it.
				if (!isCurrentSale && _settings.Configuration.CostingMethod != (int)CostingMethods.Manual)
				{
					decimal cost = 0;

					if (_settings.Configuration.CostingMethod == (int)CostingMethods.MovingAverage)
					{
						// Blends the old cost of the stock held before this purchase with the new
						// subtotal. For example, with SubTotal 50, old Cost 8, Stock 15 and
						// Quantity 5: net = 50 + 8 × 10 = 130, and cost = 130 / 15, rounded to
						// 8.67 at two decimal places.
						var net = item.SubTotal + (supplierModel.Cost * (item.Product.Stock.GetValueOrDefault() - item.Quantity));
						try
						{
							cost = Math.Round((net / item.Product.Stock.GetValueOrDefault()), _settings.DecimalPlaces);
						}
						catch (DivideByZeroException)
						{
							// A null or zero Stock makes the decimal division throw, so the
							// undivided net, rounded, is used as the cost.
							cost = Math.Round(net, _settings.DecimalPlaces);
						}
					}
					else if (_settings.Configuration.CostingMethod == (int)CostingMethods.LastPurchase)
					{
						cost = item.UnitPrice;
					}

					supplierModel.Cost = cost;
					// The cost is also set on the in-memory product, but only the supplier
					// repository is saved by this method.
					item.Product.CostPrice = cost;
				}

				// An Id of 0 marks a supplier record that has not been stored yet.
				if (supplierModel.Id != 0)
				{
					_repository.SupplierRepository.Update(supplierModel);
				}
				else
				{
					_repository.SupplierRepository.Add(supplierModel);
				}
			}

			_repository.SupplierRepository.SaveChanges();
		}

		public void SaveNewPurchase(PurchaseViewModel purchaseViewModel)
		{
			PurchaseModel purchaseModel = purchaseViewModel.Purchase;

			_repository.PurchaseRepository.Add(purchaseModel);
			_repository.PurchaseRepository.SaveChanges();  // To get purchase id

			// Fee items go into the same detail table as the purchase lines; rows without a
			// Product are dropped.
			foreach (var item in purchaseViewModel.PurchaseItems.Concat(purchaseViewModel.CustomFeesViewModel.FeeItems).Where(s => s.Product != null))
			{
				var purchaseDetailsModel = _mapper.Map<PurchaseDetailModel>(item);
				purchaseDetailsModel.PurchaseId = purchaseModel.Id;

				_repository.PurchaseDetailRepository.Add(purchaseDetailsModel);
			}

			foreach (var item in purchaseViewModel.PaymentItems)
			{
				item.Payment.PurchaseId = purchaseModel.Id;
				_repository.PurchasePaymentRepository.Add(item.Payment);
			}

			// The billing address is always stored, but a delivery address is stored only when it
			// has a name or data.
			purchaseViewModel.Address.DocumentId = purchaseModel.Id;
			_repository.AddressRepository.Add(purchaseViewModel.Address);

			if (!string.IsNullOrEmpty(purchaseViewModel.Delivery.Name) || !string.IsNullOrEmpty(purchaseViewModel.Delivery.Data))
			{
				purchaseViewModel.Delivery.DocumentId = purchaseModel.Id;
				_repository.AddressRepository.Add(purchaseViewModel.Delivery);
			}

			_repository.AddressRepository.SaveChanges();
			_repository.PurchaseDetailRepository.SaveChanges();
			_repository.PurchasePaymentRepository.SaveChanges();
		}

		public void SaveEditPurchase(PurchaseViewModel purchaseViewModel)
		{
			PurchaseModel purchaseModel = purchaseViewModel.Purchase;
			AddressModel billingAddressModel = purchaseViewModel.Address;
			AddressModel deliveryAddress = purchaseViewModel.Delivery;

			_repository.PurchaseRepository.Update(purchaseModel);
			_repository.AddressRepository.Update(billingAddressModel);

			// Checks whether a delivery address is already stored for this purchase, so that it is
			// updated rather than added twice.
			var result = _repository.AddressRepository.Collection.Where(s => s.DocumentId == purchaseModel.Id && s.TypeId == (int)AddressType.PurchaseDelivery).Any();

			if (result)
			{
				_repository.AddressRepository.Update(deliveryAddress);

			}
			else if (!string.IsNullOrEmpty(purchaseViewModel.Delivery.Name) || !string.IsNullOrEmpty(purchaseViewModel.Delivery.Data))
			{
				_repository.AddressRepository.Add(deliveryAddress);
			}


			// RemovedItems are appended so that deleted lines reach the Removed branch; Unchanged
			// lines are still sent as updates.
			foreach (var item in purchaseViewModel.PurchaseItems.Where(s => s.Product != null).Concat(purchaseViewModel.RemovedItems))
			{
				var purchaseDetailModel = _mapper.Map<PurchaseDetailModel>(item);

				if (item.State == ItemState.Added)
				{
					purchaseDetailModel.PurchaseId = purchaseModel.Id;
					_repository.PurchaseDetailRepository.Add(purchaseDetailModel);
				}
				else if (item.State == ItemState.Changed || item.State == ItemState.Unchanged)
				{
					_repository.PurchaseDetailRepository.Update(purchaseDetailModel);
				}
				else if (item.State == ItemState.Removed)
				{
					_repository.PurchaseDetailRepository.Delete(purchaseDetailModel);
				}
			}


			// Unlike detail lines, payments in the Unchanged state are left alone.
			foreach (var item in purchaseViewModel.PaymentItems.Concat(purchaseViewModel.RemovedPayments))
			{
				if (item.State == ItemState.Added)
				{
					_repository.PurchasePaymentRepository.Add(item.Payment);
				}
				else if (item.State == ItemState.Changed)
				{
					_repository.PurchasePaymentRepository.Update(item.Payment);
				}
				else if (item.State == ItemState.Removed)
				{
					_repository.PurchasePaymentRepository.Delete(item.Payment);
				}
			}

			// The header is saved before its addresses, details and payments.
			_repository.PurchaseRepository.SaveChanges();
			_repository.AddressRepository.SaveChanges();
			_repository.PurchaseDetailRepository.SaveChanges();
			_repository.PurchasePaymentRepository.SaveChanges();
		}


	}
}
