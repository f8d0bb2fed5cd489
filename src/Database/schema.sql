-- The site's tables and views. Safe to run again: it creates only what is missing and replaces the views.
-- Flags are int 0/1 like SQL Server's bit; stubs/sqlserver.sql must have run first where the host is PostgreSQL.
create table if not exists Media (MediaID serial primary key, FileName varchar(260) not null, IsDeleted int not null default 0);
create table if not exists BedType (BedTypeID serial primary key, BedTypeName varchar(100) not null);
create table if not exists MealType (MealTypeID serial primary key, Description varchar(100) not null);
create table if not exists TaxCategory (TaxCategoryID serial primary key, TaxGroupID int not null, TaxCategoryName varchar(100) not null,
    TaxPercentage decimal(18,2) not null default 0);
create table if not exists Room (RoomID serial primary key, RoomName varchar(200) not null, Description text, BedTypeID int not null default 0,
    MediaID int not null default 0, Availability int not null default 0, Adults int not null default 0, Children int not null default 0,
    IsDeleted int not null default 0);
create table if not exists RoomPrice (RoomPriceID serial primary key, RoomID int not null, MealTypeID int not null, Price decimal(18,2) not null default 0,
    TaxCategoryID int not null default 0, IncTax int not null default 0, IsDeleted int not null default 0);
create table if not exists FacilityMaster (FacilityID serial primary key, FacilityName varchar(200) not null, MediaID int not null default 0,
    IsDeleted int not null default 0);
create table if not exists RoomFacility (ID serial primary key, RoomID int not null, FacilityID int not null, IsDeleted int not null default 0);
create table if not exists Service (ServiceID serial primary key, ServiceName varchar(200) not null, Description text, IsDeleted int not null default 0);
create table if not exists Offer (OfferID serial primary key, OfferName varchar(200) not null, OfferDescription text, MediaID int not null default 0,
    IsDeleted int not null default 0);
create table if not exists Restaurant (RestaurantID serial primary key, RestaurantName varchar(200) not null, Description text,
    MediaID int not null default 0, WorkingHour varchar(100), ContactNo varchar(50), PdfFileName varchar(260), IsDeleted int not null default 0);
create table if not exists Hall (HallID serial primary key, HallName varchar(200) not null, HallDescription text, MediaID int not null default 0,
    IsDeleted int not null default 0);
create table if not exists Event (EventID serial primary key, EventName varchar(200) not null, Description text, MediaID int not null default 0,
    IsDeleted int not null default 0);
create table if not exists GalleryCategory (GalleryCategoryID serial primary key, Name varchar(100) not null);
create table if not exists Gallery (ID serial primary key, GalleryName varchar(200), Title varchar(200), GalleryCategoryID int not null default 0,
    MediaID int not null default 0, IsDeleted int not null default 0);
create table if not exists News (ID serial primary key, Title varchar(200) not null, Description text, MediaID int not null default 0, Date date,
    ReadMore text, IsDeleted int not null default 0);
create table if not exists Testimonial (ID serial primary key, Title varchar(200) not null, Description text, MediaID int not null default 0,
    IsDeleted int not null default 0);
create table if not exists ContactUs (ID serial primary key, FirstName varchar(200), EmailAddress varchar(200), Phone varchar(50), Message text,
    Status int not null default 0);
create table if not exists Promocode (PromocodeID serial primary key, Promocode varchar(50) not null, DiscountPercentage decimal(18,2) not null default 0,
    MaximumAllowed int not null default 0, StartDate date, EndDate date, IsActive int not null default 0, IsDeleted int not null default 0);
create table if not exists Entity (EntityID serial primary key, EntityTypeID int not null, EmailAddress varchar(200), Phone varchar(50),
    IsEmailVerified int not null default 0, EntityOTP varchar(10));
create table if not exists Booking (BookingID serial primary key, BookingNo int not null, Date date not null, EntityID int not null,
    CheckIn date, CheckOut date, PromocodeID int, IsCOD int not null default 0, IsCheckedIn int not null default 0,
    PaidAmount decimal(18,2) not null default 0, IsDeleted int not null default 0);
-- One row per booked night.
create table if not exists BookingRoom (ID serial primary key, BookingID int not null, BookingDate date not null, RoomPriceID int not null,
    Quantity int not null default 0, Adults int not null default 0, Childs int not null default 0, Price decimal(18,2) not null default 0,
    NetPrice decimal(18,2) not null default 0, TaxCategoryID int not null default 0, TaxPercentage decimal(18,2) not null default 0,
    IsCancelled int not null default 0, CancelledOn date);
create table if not exists BookingGuest (ID serial primary key, BookingID int not null, Name varchar(200));

-- Live prices, NetPrice with tax.
create or replace view viRoomPrice as
select P.RoomPriceID, P.RoomID, P.MealTypeID, M.Description as MealType, P.Price,
    case when P.IncTax=1 then P.Price else Round(P.Price*(100+ISNULL(T.TaxPercentage,0))/100, 2) end as NetPrice,
    P.TaxCategoryID, ISNULL(T.TaxPercentage,0) as TaxPercentage, P.IncTax
from RoomPrice P
left join MealType M on M.MealTypeID=P.MealTypeID
left join TaxCategory T on T.TaxCategoryID=P.TaxCategoryID
where P.IsDeleted=0;

-- Rooms of each kind booked each night, cancelled nights left out.
create or replace view viRoomBookCount as
select P.RoomID, BR.BookingDate, Sum(BR.Quantity) as Booked
from BookingRoom BR
join RoomPrice P on P.RoomPriceID=BR.RoomPriceID
join Booking B on B.BookingID=BR.BookingID
where BR.IsCancelled=0 and B.IsDeleted=0
group by P.RoomID, BR.BookingDate;

create or replace view viEntity as
select EntityID, EntityTypeID, EmailAddress, Phone from Entity;
