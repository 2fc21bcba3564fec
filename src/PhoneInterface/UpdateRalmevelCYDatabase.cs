/*
 * Returns the rows of one table per call. GetRalmevelCYDatabase switches on the exact Table string
 * and loads a DataTable for that name. It turns the table into a typed list with SetGetList<T> and
 * returns the list inside a small holder object with a single list property. Most cases create a
 * data-access object directly and pass DbName with xiwamaxtime. The rest first ask
 * PhoneInterfaceManger.getPhoneInterfaceVersion for a BasePhoneInterface matching editionname,
 * then pass DbName with xiwamaxnumber or editionname. Because the return type is object, a caller
 * has to know which holder a given Table string yields, and an unmatched string yields an empty
 * DataTable.
 */
using System.Collections.Generic;
using System.Web;
using DBUtility;
using Model;
using System.Data;

namespace DBUtility.PhoneInterface
{
    public partial class UpdateRalmevelCYDatabase
    {
        /// <summary>
        /// Sets up nothing. GetRalmevelCYDatabase creates a new loader object inside each case
        /// rather than keeping one in a field, so no loader carries over from one call to the next
        /// through this instance.
        /// </summary>
        public UpdateRalmevelCYDatabase()
        {
        }
        /// <summary>
        /// Holder returned for Table "Belrator_User". A nested class named exactly Belrator_User
        /// would hide the row type of that name everywhere inside this class, and
        /// List&lt;Belrator_User&gt; would then no longer mean the Model rows; the extra r keeps
        /// the two apart. The list starts null, because the auto-property has no initializer and
        /// the class has no constructor. The case assigns a new list before filling it.
        /// </summary>
        public class Belrator_Userr
        {
            /// <summary>
            /// The property name matches the Model type and is filled only by the "Belrator_User"
            /// case.
            /// </summary>
            public List<Belrator_User> Belrator_User
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for Table "Belrator_PtypeImage". Its element type is written
        /// Model.Belrator_PtypeImage, and the case builds its list and calls SetGetList with that
        /// same qualified type, so the holder and the case agree on which Belrator_PtypeImage is
        /// meant.
        /// </summary>
        public class PtypeImage
        {
            public List<Model.Belrator_PtypeImage> Belrator_PtypeImage
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for Table "belrator_httpbillindexx". Its property Belrator_Httpbillindex has a
        /// lower-case b in billindex.
        /// </summary>
        public class httpbillindex
        {
            public List<Belrator_Httpbillindex> Belrator_Httpbillindex
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for Table "belrator_httpbillindex_listt". Its property
        /// Belrator_Httpbillindex_list follows the lower-case spelling of httpbillindex.
        /// </summary>
        public class httpbillindexlist
        {
            public List<Belrator_Httpbillindex_list> Belrator_Httpbillindex_list
            {
                get;
                set;
            }
        }
        /// <summary>
        /// This holder's property is spelled Belrator_HttpBillindex, with a capital B, unlike the
        /// httpbillindex holder above. The two are separate shapes even though they hold the same
        /// row type.
        /// </summary>
        public class belrator_httpbillindexx
        {
            public List<Belrator_Httpbillindex> Belrator_HttpBillindex
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Holds the bill index list rows under Belrator_HttpBillindex_list, with a capital B,
        /// unlike httpbillindexlist.
        /// </summary>
        public class belrator_httpbillindex_listt
        {
            public List<Belrator_Httpbillindex_list> Belrator_HttpBillindex_list
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Returned for Table "Belrator_BtypeLode", the class name itself. Inside
        /// UpdateRalmevelCYDatabase the simple name Belrator_BtypeLode means this holder. That is
        /// why the case writes new Belrator_BtypeLode() for the holder and Model.Belrator_BtypeLode
        /// for the rows it fills.
        /// </summary>
        public class Belrator_BtypeLode
        {
            /// <summary>
            /// The property drops the underscore (BelratorBtypeLode) because the class itself is
            /// already named Belrator_BtypeLode, and a member cannot share its enclosing type's
            /// name. The element type is qualified with Model. for the same reason.
            /// </summary>
            public List<Model.Belrator_BtypeLode> BelratorBtypeLode
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for Table "Belrator_BtypeCusLode". Both this holder and Belrator_BtypeLode are
        /// loaded through RalmevelBtype with xiwamaxtime, each through its own method.
        /// </summary>
        public class Belrator_BtypeCusLode
        {
            /// <summary>
            /// Same naming rule as Belrator_BtypeLode: no underscore in the property, and a
            /// Model.-qualified element type.
            /// </summary>
            public List<Model.Belrator_BtypeCusLode> BelratorBtypeCusLode
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Returned for the Table string of the same name. This holder and the five
        /// ralmevel_*rightt holders after it share one pattern: the class name is the case label,
        /// and the property is named after its Belrator_*Right row type.
        /// </summary>
        public class ralmevel_brightt
        {
            public List<Belrator_BRight> Belrator_BRight
            {
                get;
                set;
            }
        }

        /// <summary>
        /// The P, K, E, A and S right holders are all filled through DbBelrator_PRight, while the B
        /// right holder above is filled through RalmevelBtype.
        /// </summary>
        public class ralmevel_prightt
        {
            public List<Belrator_PRight> Belrator_PRight
            {
                get;
                set;
            }
        }
        public class ralmevel_krightt
        {
            public List<Belrator_KRight> Belrator_KRight
            {
                get;
                set;
            }
        }
        public class ralmevel_erightt
        {
            public List<Belrator_ERight> Belrator_ERight
            {
                get;
                set;
            }
        }
        public class ralmevel_arightt
        {
            public List<Belrator_ARight> Belrator_ARight
            {
                get;
                set;
            }
        }
        public class ralmevel_srightt
        {
            public List<Belrator_SRight> Belrator_SRight
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Shared by the "belrator_sysdata" and "sysdata" cases. Its property is lower-case
        /// belrator_sysdata.
        /// </summary>
        public class sysdata
        {
            public List<Belrator_SysData> belrator_sysdata
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Holder for user limit rows. Its name does not follow the table name; it is returned for
        /// "Belrator_UserLimitY".
        /// </summary>
        public class Users
        {
            public List<Belrator_UserLimit> Belrator_UserLimit
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "Belrator_UserPriceLimit", without the trailing t. The promotion holders
        /// below, by contrast, are requested by their own doubled-letter class names.
        /// </summary>
        public class Belrator_UserPriceLimitt
        {
            public List<Belrator_UserPriceLimit> Belrator_UserPriceLimit
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "Belrator_AutoSignSet", the name without the extra t. Its rows come from
        /// DbBelrator_AutoSignSet with xiwamaxtime.
        /// </summary>
        public class Belrator_AutoSignSett
        {
            public List<Belrator_AutoSignSet> Belrator_AutoSignSet
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for Table "Belrator_PromoBtypee", the class name. This holder and every holder
        /// down to Belrator_UserRightt are filled through DbBelrator_PromoBtype, and each is
        /// requested by its exact class name.
        /// </summary>
        public class Belrator_PromoBtypee
        {
            public List<Belrator_PromoBtype> Belrator_PromoBtype
            {
                get;
                set;
            }
        }
        public class Belrator_PromoEtypee
        {
            public List<Belrator_PromoEtype> Belrator_PromoEtype
            {
                get;
                set;
            }
        }
        public class Belrator_PromoPtypee
        {
            public List<Belrator_PromoPtype> Belrator_PromoPtype
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "Belrator_PromoRulee". Its companion Belrator_PromoRule_listt holds
        /// Belrator_PromoRule_list rows and is requested separately, so a caller needing both makes
        /// two calls.
        /// </summary>
        public class Belrator_PromoRulee
        {
            public List<Belrator_PromoRule> Belrator_PromoRule
            {
                get;
                set;
            }
        }
        public class Belrator_PromoRule_listt
        {
            public List<Belrator_PromoRule_list> Belrator_PromoRule_list
            {
                get;
                set;
            }
        }
        public class Belrator_PromoStockk
        {
            public List<Belrator_PromoStock> Belrator_PromoStock
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "Belrator_CustomerSetTypee". Belrator_CustomerUnionTypee is built the same
        /// way through a different DbBelrator_PromoBtype method.
        /// </summary>
        public class Belrator_CustomerSetTypee
        {
            public List<Belrator_CustomerSetType> Belrator_CustomerSetType
            {
                get;
                set;
            }
        }
        public class Belrator_CustomerUnionTypee
        {
            public List<Belrator_CustomerUnionType> Belrator_CustomerUnionType
            {
                get;
                set;
            }
        }
        /// <summary>
        /// The class starts with a lower-case b while its property starts with Belrator_. The case
        /// label follows the class spelling, "belrator_emBaiCusPlann".
        /// </summary>
        public class belrator_emBaiCusPlann
        {
            public List<Belrator_EmBaiCusPlan> Belrator_EmBaiCusPlan
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "belrator_emBaiCusPlan_listt", lower-case b as in the class name. Its rows
        /// are the Belrator_EmBaiCusPlan_list type.
        /// </summary>
        public class belrator_emBaiCusPlan_listt
        {
            public List<Belrator_EmBaiCusPlan_list> Belrator_EmBaiCusPlan_list
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "Belrator_PtypeClasss", three s's. Its case reads into dt2 instead of dt.
        /// </summary>
        public class Belrator_PtypeClasss
        {
            public List<Belrator_PtypeClass> Belrator_PtypeClass
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "Belrator_PtypeCollectionn". Its case reads into dt3.
        /// </summary>
        public class Belrator_PtypeCollectionn
        {
            public List<Belrator_PtypeCollection> Belrator_PtypeCollection
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "Belrator_UserRightt". It is the last of the holders filled through
        /// DbBelrator_PromoBtype.
        /// </summary>
        public class Belrator_UserRightt
        {
            public List<Belrator_UserRight> Belrator_UserRight
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "Belrator_Latitudee". Unlike the promotion holders, its rows come from the
        /// edition-specific BasePhoneInterface with xiwamaxnumber.
        /// </summary>
        public class Belrator_Latitudee
        {
            public List<Belrator_Latitude> Belrator_Latitude
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for the upper-case label "EMPLOYEE". Stocks, Btypes, PTypes, dEPARTMENTs,
        /// Atypes and STypee are also requested by an upper-case table name, and their rows also
        /// come through BasePhoneInterface.
        /// </summary>
        public class eMPLOYEEes
        {
            public List<Employee> Employee
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "STOCK". The property is named stock in lower case, unlike its Stock row
        /// type.
        /// </summary>
        public class Stocks
        {
            public List<Stock> stock
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "BTYPE". The property btype is lower case as well; Atypes follows the same
        /// pattern with atype.
        /// </summary>
        public class Btypes
        {
            public List<BType> btype
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "PTYPE". Here the property keeps the row type's exact name, PType. C#
        /// forbids only a member named like its enclosing class, and the enclosing class is PTypes.
        /// </summary>
        public class PTypes
        {
            public List<PType> PType
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "DEPARTMENT". Its property Department matches the row type name.
        /// </summary>
        public class dEPARTMENTs
        {
            public List<Department> Department
            {
                get;
                set;
            }
        }
        /// <summary>
        /// The property is named Units, not after its Belrator_Units element type.
        /// </summary>
        public class unitts
        {
            public List<Belrator_Units> Units
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "ATYPE". The property atype is lower case while its row type is AType.
        /// </summary>
        public class Atypes
        {
            public List<AType> atype
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "STYPE". Its property SType matches the row type, as PType does in PTypes.
        /// </summary>
        public class STypee
        {
            public List<SType> SType
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "PTypeUnit", the label without the extra t. PTypeBarCodee is requested as
        /// "PTypeBarCode" in the same way.
        /// </summary>
        public class PTypeUnitt
        {
            public List<PTypeUnit> PTypeUnit
            {
                get;
                set;
            }
        }
        public class PTypePricee
        {
            public List<PTypePrice> PTypePrice
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "PTypeBarCode". Its rows come from the edition interface with
        /// xiwamaxnumber.
        /// </summary>
        public class PTypeBarCodee
        {
            public List<PTypeBarCode> PTypeBarCode
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "Fei_Yong". Class, property and row type use three spellings: friyong,
        /// FeiYong and Feiyong. The label is a fourth.
        /// </summary>
        public class friyong
        {
            public List<Feiyong> FeiYong
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "Belrator_Dealersusers", with a lower-case u and a trailing s. This
        /// spelling differs from both the class and the property spelling.
        /// </summary>
        public class Belrator_DealersUserr
        {
            public List<Belrator_DealersUser> Belrator_DealersUser
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "Belrator_Dealersuserlimit", lower-case u. This holder and the Dealers
        /// system-data and right holders below are filled through RalmevelBtype with xiwamaxtime.
        /// </summary>
        public class Belrator_DealersUserlimitt
        {
            public List<Belrator_DealersUserlimit> Belrator_DealersUserlimit
            {
                get;
                set;
            }
        }
        /// <summary>
        /// The property starts with a lower-case t: belrator_Dealerssysdata.
        /// </summary>
        public class Dealerssysdata
        {
            public List<Belrator_DealersSysData> belrator_Dealerssysdata
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "ralmevel_Dprightt". The class says Dp while its property and row type say
        /// DealersPRight.
        /// </summary>
        public class ralmevel_Dprightt
        {
            public List<Belrator_DealersPRight> Belrator_DealersPRight
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "ralmevel_Dealersarightt". The label keeps the lower-case a of the class
        /// name, while the property uses DealersARight.
        /// </summary>
        public class ralmevel_Dealersarightt
        {
            public List<Belrator_DealersARight> Belrator_DealersARight
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "ralmevel_Dealerssrightt". The label keeps the lower-case s of the class
        /// name, while the property uses DealersSRight.
        /// </summary>
        public class ralmevel_Dealerssrightt
        {
            public List<Belrator_DealersSRight> Belrator_DealersSRight
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "Belrator_VipCardTypee", the class name. Belrator_VipCardInfoo is requested
        /// the same way, and both are filled from the edition interface with xiwamaxnumber.
        /// </summary>
        public class Belrator_VipCardTypee
        {
            public List<Belrator_VipCardType> Belrator_VipCardType
            {
                get;
                set;
            }
        }
        public class Belrator_VipCardInfoo
        {
            public List<Belrator_VipCardInfo> Belrator_VipCardInfo
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "goodsstocks", one s short of the class name. Its property GoodsStocks
        /// matches the row type.
        /// </summary>
        public class goodsstockss
        {
            public List<GoodsStocks> GoodsStocks
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for the label "404". Its property SIZE matches its upper-case row type. Colorr,
        /// sizegroupp and SizeGroupRelationn are returned for "405", "406" and "407".
        /// </summary>
        public class Sizee
        {
            public List<SIZE> SIZE
            {
                get;
                set;
            }
        }
        public class Colorr
        {
            public List<Color> Color
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Returned for "406". The property sizegroup is lower case while its row type is
        /// SizeGroup.
        /// </summary>
        public class sizegroupp
        {
            public List<SizeGroup> sizegroup
            {
                get;
                set;
            }
        }
        public class SizeGroupRelationn
        {
            public List<SizeGroupRelation> SizeGroupRelation
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Dispatches on Table with a C# string switch, which compares exactly and with case.
        /// "EMPLOYEE" matches, but "employee" and "Employee" match nothing. Each matched case
        /// returns a new holder whose list is assigned before it is filled, so a returned holder
        /// never has a null list. No case catches exceptions. A loader failure, an empty Tables
        /// collection at Tables[0], or a null from getPhoneInterfaceVersion propagates to the
        /// caller.
        /// </summary>
        public object GetRalmevelCYDatabase(string editionname, string DbName, string xiwamaxtime, string xiwamaxnumber, string Table) 
        {

            // dt is the table passed to SetGetList in most cases. It is also what the method
            // returns when no case matches. At that point it is still this new DataTable with no
            // columns and no rows.
            System.Data.DataTable dt = new System.Data.DataTable();
            // dt1, dt2 and dt3 replace dt in the plan, class and collection cases. All of these
            // tables are created on every call, whatever Table holds.
            System.Data.DataTable dt1 = new System.Data.DataTable();
            System.Data.DataTable dt2 = new System.Data.DataTable();
            System.Data.DataTable dt3 = new System.Data.DataTable();
            System.Data.DataTable dt4 = new System.Data.DataTable();
            System.Data.DataTable dt5 = new System.Data.DataTable();
            System.Data.DataTable dt6 = new System.Data.DataTable();

            System.Data.DataTable dt7 = new System.Data.DataTable();
            System.Data.DataTable dt8 = new System.Data.DataTable();

            System.Data.DataTable dt9 = new System.Data.DataTable();
            System.Data.DataTable dt10 = new System.Data.DataTable();
            System.Data.DataTable dt11 = new System.Data.DataTable();
            System.Data.DataTable dt12 = new System.Data.DataTable();
            System.Data.DataTable dt13 = new System.Data.DataTable();
            System.Data.DataTable dt14 = new System.Data.DataTable();
            // Labels mix several spellings: holder class names ("ralmevel_brightt"), row type
            // names ("Belrator_User"), upper-case table names ("STOCK"), names with an extra or
            // missing letter ("goodsstocks") and bare numbers ("404"). Example:
            // "Belrator_UserLimit" without the Y matches no case, so the caller receives the empty
            // DataTable, not a Users holder.
            switch (Table)
            {
                // 执行程序
                case "Belrator_User":
                    // Loaders created with new and called with (DbName, xiwamaxtime) mostly return
                    // an object whose Tables[0] is read. Only that first table is used; any
                    // further tables in the result are not read by this method.
                    dt = new RalmevelBtype().GebelratorusertCYList(DbName, xiwamaxtime).Tables[0];
                    Belrator_Userr userr = new Belrator_Userr();
                    userr.Belrator_User = new List<Belrator_User>();
                    // The new list is filled with AddRange, so the holder holds exactly the items
                    // SetGetList yields, in the order it yields them. A null result from
                    // SetGetList would make AddRange throw ArgumentNullException.
                    userr.Belrator_User.AddRange(this.SetGetList<Belrator_User>(dt));
                    return userr;
                case "Belrator_PtypeImage":
                    // This loader's result is used as the table itself, without Tables[0]. The
                    // "belrator_httpbillindexx" loader below is used the same way.
                    dt = new Belrator_PtypeImage().CYGetList(DbName, xiwamaxtime);
                    PtypeImage typeimage = new PtypeImage();
                    typeimage.Belrator_PtypeImage = new List<Model.Belrator_PtypeImage>();
                    typeimage.Belrator_PtypeImage.AddRange(this.SetGetList<Model.Belrator_PtypeImage>(dt));
                    return typeimage;
                case "belrator_httpbillindexx":
                    // The case label names the belrator_httpbillindexx holder, but the object
                    // returned is the httpbillindex holder, whose property is
                    // Belrator_Httpbillindex.
                    dt = new Belrator_HttpBillindexx().GetRalmevelCYList(DbName, xiwamaxtime);
                    // The loader Belrator_HttpBillindexx called just above differs from the nested
                    // holder belrator_httpbillindexx in letter case, and C# treats them as
                    // separate types. The local shares its type's name, httpbillindex. Member
                    // access on it binds to the variable, so the next lines set the list on this
                    // instance.
                    httpbillindex httpbillindex = new httpbillindex();
                    httpbillindex.Belrator_Httpbillindex = new List<Belrator_Httpbillindex>();
                    httpbillindex.Belrator_Httpbillindex.AddRange(this.SetGetList<Belrator_Httpbillindex>(dt));
                    return httpbillindex;
                case "belrator_httpbillindex_listt":
                    // The case label names the belrator_httpbillindex_listt holder, but the object
                    // returned is the httpbillindexlist holder.
                    dt = new Belrator_HttpBillindex_listt().GetRalmevelCYList(DbName, xiwamaxtime).Tables[0];
                    // Belrator_HttpBillindex_listt, the loader called above, is a different type
                    // from the nested belrator_httpbillindex_listt because the names differ in
                    // case. This local also shares its type's name, as in the previous case.
                    httpbillindexlist httpbillindexlist = new httpbillindexlist();
                    httpbillindexlist.Belrator_Httpbillindex_list = new List<Belrator_Httpbillindex_list>();
                    httpbillindexlist.Belrator_Httpbillindex_list.AddRange(this.SetGetList<Belrator_Httpbillindex_list>(dt));
                    return httpbillindexlist;
                case "Belrator_BtypeLode":
                    // RalmevelBtype serves this case and several others. Each case creates its own
                    // instance instead of sharing one.
                    dt = new RalmevelBtype().GetAllCYLodeList(DbName, xiwamaxtime).Tables[0];
                    Belrator_BtypeLode btypeLode = new Belrator_BtypeLode();
                    btypeLode.BelratorBtypeLode = new List<Model.Belrator_BtypeLode>();
                    btypeLode.BelratorBtypeLode.AddRange(this.SetGetList<Model.Belrator_BtypeLode>(dt));
                    return btypeLode;
                case "Belrator_BtypeCusLode":
                    dt = new RalmevelBtype().GetAllCYCusLodeList(DbName, xiwamaxtime).Tables[0];
                    Belrator_BtypeCusLode btypecusLode = new Belrator_BtypeCusLode();
                    btypecusLode.BelratorBtypeCusLode = new List<Model.Belrator_BtypeCusLode>();
                    btypecusLode.BelratorBtypeCusLode.AddRange(this.SetGetList<Model.Belrator_BtypeCusLode>(dt));
                    return btypecusLode;
                case "ralmevel_brightt":
                    // The B right rows come from RalmevelBtype. The P, K, E, A and S right cases
                    // below all use DbBelrator_PRight, each with a different method.
                    dt = new RalmevelBtype().GetwltbrightCYList(DbName, xiwamaxtime).Tables[0];
                    ralmevel_brightt brightt = new ralmevel_brightt();
                    brightt.Belrator_BRight = new List<Belrator_BRight>();
                    brightt.Belrator_BRight.AddRange(this.SetGetList<Belrator_BRight>(dt));
                    return brightt;
                case "ralmevel_prightt":
                    // Each DbBelrator_PRight method feeds a different row type. GetCYList gives
                    // Belrator_PRight, and the kTYPE, eTYPE, ATYPE and sTYPE methods give the K,
                    // E, A and S rights.
                    dt = new DbBelrator_PRight().GetCYList(DbName, xiwamaxtime).Tables[0];
                    ralmevel_prightt prightt = new ralmevel_prightt();
                    prightt.Belrator_PRight = new List<Belrator_PRight>();
                    prightt.Belrator_PRight.AddRange(this.SetGetList<Belrator_PRight>(dt));
                    return prightt;
                case "ralmevel_krightt":
                    dt = new DbBelrator_PRight().GetCYkTYPEList(DbName, xiwamaxtime).Tables[0];
                    ralmevel_krightt krightt = new ralmevel_krightt();
                    krightt.Belrator_KRight = new List<Belrator_KRight>();
                    krightt.Belrator_KRight.AddRange(this.SetGetList<Belrator_KRight>(dt));
                    return krightt;
                case "ralmevel_erightt":
                    dt = new DbBelrator_PRight().GetCYeTYPEList(DbName, xiwamaxtime).Tables[0];
                    ralmevel_erightt erightt = new ralmevel_erightt();
                    erightt.Belrator_ERight = new List<Belrator_ERight>();
                    erightt.Belrator_ERight.AddRange(this.SetGetList<Belrator_ERight>(dt));
                    return erightt;
                case "ralmevel_arightt":
                    dt = new DbBelrator_PRight().GetCYATYPEList(DbName, xiwamaxtime).Tables[0];
                    ralmevel_arightt arightt = new ralmevel_arightt();
                    arightt.Belrator_ARight = new List<Belrator_ARight>();
                    arightt.Belrator_ARight.AddRange(this.SetGetList<Belrator_ARight>(dt));
                    return arightt;
                case "ralmevel_srightt":
                    dt = new DbBelrator_PRight().GetCYsTYPEList(DbName, xiwamaxtime).Tables[0];
                    ralmevel_srightt srightt = new ralmevel_srightt();
                    srightt.Belrator_SRight = new List<Belrator_SRight>();
                    srightt.Belrator_SRight.AddRange(this.SetGetList<Belrator_SRight>(dt));
                    return srightt;

                // Both "belrator_sysdata" and "sysdata" return the sysdata holder. This case loads
                // through DBBelrator_Sysdata with xiwamaxtime; the "sysdata" case uses a different
                // loader with xiwamaxnumber.
                case "belrator_sysdata":
                    dt = new DBBelrator_Sysdata().GetCYList(DbName, xiwamaxtime).Tables[0];
                    sysdata sysdays = new sysdata();
                    sysdays.belrator_sysdata = new List<Belrator_SysData>();
                    sysdays.belrator_sysdata.AddRange(this.SetGetList<Belrator_SysData>(dt));
                    return sysdays;

                // The trailing Y is part of the name the client must send. The result is wrapped
                // in Users, whose single property is Belrator_UserLimit.
                case "Belrator_UserLimitY":
                    dt = new DbBelrator_UserLimit().GetCYList(DbName, xiwamaxtime).Tables[0];
                    Users user = new Users();
                    user.Belrator_UserLimit = new List<Belrator_UserLimit>();
                    user.Belrator_UserLimit.AddRange(this.SetGetList<Belrator_UserLimit>(dt));
                    return user;
                case "Belrator_UserPriceLimit":
                    // GetPriceCYList on the same DbBelrator_UserLimit class feeds the price-limit
                    // holder. The user-limit case above calls its GetCYList.
                    dt = new DbBelrator_UserLimit().GetPriceCYList(DbName, xiwamaxtime).Tables[0];
                    Belrator_UserPriceLimitt pricelimitt = new Belrator_UserPriceLimitt();
                    pricelimitt.Belrator_UserPriceLimit = new List<Belrator_UserPriceLimit>();
                    pricelimitt.Belrator_UserPriceLimit.AddRange(this.SetGetList<Belrator_UserPriceLimit>(dt));
                    return pricelimitt;
                case "Belrator_AutoSignSet":
                    dt = new DbBelrator_AutoSignSet().GetCYList(DbName, xiwamaxtime).Tables[0];
                    Belrator_AutoSignSett signSett = new Belrator_AutoSignSett();
                    signSett.Belrator_AutoSignSet = new List<Belrator_AutoSignSet>();
                    signSett.Belrator_AutoSignSet.AddRange(this.SetGetList<Belrator_AutoSignSet>(dt));
                    return signSett;
                case "Belrator_PromoBtypee":
                    // From here to "Belrator_UserRightt", every case uses a fresh
                    // DbBelrator_PromoBtype with (DbName, xiwamaxtime). The cases differ only in
                    // the method called and the row type.
                    dt = new DbBelrator_PromoBtype().GetCYList(DbName, xiwamaxtime).Tables[0];
                    Belrator_PromoBtypee promoBtypee = new Belrator_PromoBtypee();
                    promoBtypee.Belrator_PromoBtype = new List<Belrator_PromoBtype>();
                    promoBtypee.Belrator_PromoBtype.AddRange(this.SetGetList<Belrator_PromoBtype>(dt));
                    return promoBtypee;
                case "Belrator_PromoEtypee":
                    dt = new DbBelrator_PromoBtype().GetBelratorPromoEtypeCYList(DbName, xiwamaxtime).Tables[0];
                    Belrator_PromoEtypee promoEtypee = new Belrator_PromoEtypee();
                    promoEtypee.Belrator_PromoEtype = new List<Belrator_PromoEtype>();
                    promoEtypee.Belrator_PromoEtype.AddRange(this.SetGetList<Belrator_PromoEtype>(dt));
                    return promoEtypee;
                case "Belrator_PromoPtypee":
                    dt = new DbBelrator_PromoBtype().GetBelratorPromoPtypeCYList(DbName, xiwamaxtime).Tables[0];
                    Belrator_PromoPtypee promoPtypee = new Belrator_PromoPtypee();
                    promoPtypee.Belrator_PromoPtype = new List<Belrator_PromoPtype>();
                    promoPtypee.Belrator_PromoPtype.AddRange(this.SetGetList<Belrator_PromoPtype>(dt));
                    return promoPtypee;
                case "Belrator_PromoRulee":
                    dt = new DbBelrator_PromoBtype().GetBelratorPromoRuleCYList(DbName, xiwamaxtime).Tables[0];
                    Belrator_PromoRulee promoRulee = new Belrator_PromoRulee();
                    promoRulee.Belrator_PromoRule = new List<Belrator_PromoRule>();
                    promoRulee.Belrator_PromoRule.AddRange(this.SetGetList<Belrator_PromoRule>(dt));
                    return promoRulee;
                case "Belrator_PromoRule_listt":
                    dt = new DbBelrator_PromoBtype().GetBelratorPromoRulelistCYList(DbName, xiwamaxtime).Tables[0];
                    Belrator_PromoRule_listt promoRule_listt = new Belrator_PromoRule_listt();
                    promoRule_listt.Belrator_PromoRule_list = new List<Belrator_PromoRule_list>();
                    promoRule_listt.Belrator_PromoRule_list.AddRange(this.SetGetList<Belrator_PromoRule_list>(dt));
                    return promoRule_listt;
                case "Belrator_PromoStockk":
                    dt = new DbBelrator_PromoBtype().GetBelratorPromoStockCYList(DbName, xiwamaxtime).Tables[0];
                    Belrator_PromoStockk promoStockk = new Belrator_PromoStockk();
                    promoStockk.Belrator_PromoStock = new List<Belrator_PromoStock>();
                    promoStockk.Belrator_PromoStock.AddRange(this.SetGetList<Belrator_PromoStock>(dt));
                    return promoStockk;
                case "Belrator_CustomerSetTypee":
                    dt = new DbBelrator_PromoBtype().GetBelratorCustomerSetTypeCYList(DbName, xiwamaxtime).Tables[0];
                    Belrator_CustomerSetTypee customerSetTypee = new Belrator_CustomerSetTypee();
                    customerSetTypee.Belrator_CustomerSetType = new List<Belrator_CustomerSetType>();
                    customerSetTypee.Belrator_CustomerSetType.AddRange(this.SetGetList<Belrator_CustomerSetType>(dt));
                    return customerSetTypee;
                case "Belrator_CustomerUnionTypee":
                    dt = new DbBelrator_PromoBtype().GetBelratorCustomerUnionTypeCYList(DbName, xiwamaxtime).Tables[0];
                    Belrator_CustomerUnionTypee customerUnionTypee = new Belrator_CustomerUnionTypee();
                    customerUnionTypee.Belrator_CustomerUnionType = new List<Belrator_CustomerUnionType>();
                    customerUnionTypee.Belrator_CustomerUnionType.AddRange(this.SetGetList<Belrator_CustomerUnionType>(dt));
                    return customerUnionTypee;
                case "belrator_emBaiCusPlann":
                    // This case and the next read into dt1 instead of dt. Each case returns at
                    // once, so the choice of local makes no difference to the result.
                    dt1 = new DbBelrator_PromoBtype().GetBelratorEmBaiCusPlanCYList(DbName, xiwamaxtime).Tables[0];
                    belrator_emBaiCusPlann emBaiCusPlann = new belrator_emBaiCusPlann();
                    emBaiCusPlann.Belrator_EmBaiCusPlan = new List<Belrator_EmBaiCusPlan>();
                    emBaiCusPlann.Belrator_EmBaiCusPlan.AddRange(this.SetGetList<Belrator_EmBaiCusPlan>(dt1));
                    return emBaiCusPlann;
                case "belrator_emBaiCusPlan_listt":
                    dt1 = new DbBelrator_PromoBtype().GetBelratorEmBaiCusPlanlistCYList(DbName, xiwamaxtime).Tables[0];
                    belrator_emBaiCusPlan_listt emBaiCusPlan_listt = new belrator_emBaiCusPlan_listt();
                    emBaiCusPlan_listt.Belrator_EmBaiCusPlan_list = new List<Belrator_EmBaiCusPlan_list>();
                    emBaiCusPlan_listt.Belrator_EmBaiCusPlan_list.AddRange(this.SetGetList<Belrator_EmBaiCusPlan_list>(dt1));
                    return emBaiCusPlan_listt;
                case "Belrator_PtypeClasss":
                    // The class case reads into dt2 and the collection case into dt3, in the same
                    // way dt1 is used above.
                    dt2 = new DbBelrator_PromoBtype().GetBelratorPtypeClassCYList(DbName, xiwamaxtime).Tables[0];
                    Belrator_PtypeClasss classs = new Belrator_PtypeClasss();
                    classs.Belrator_PtypeClass = new List<Belrator_PtypeClass>();
                    classs.Belrator_PtypeClass.AddRange(this.SetGetList<Belrator_PtypeClass>(dt2));
                    return classs;
                case "Belrator_PtypeCollectionn":
                    dt3 = new DbBelrator_PromoBtype().GetPtypeCollectionCYList(DbName, xiwamaxtime).Tables[0];
                    Belrator_PtypeCollectionn pcollectionn = new Belrator_PtypeCollectionn();
                    pcollectionn.Belrator_PtypeCollection = new List<Belrator_PtypeCollection>();
                    pcollectionn.Belrator_PtypeCollection.AddRange(this.SetGetList<Belrator_PtypeCollection>(dt3));
                    return pcollectionn;
                case "Belrator_UserRightt":
                    dt = new DbBelrator_PromoBtype().GetBelratorUserRightCYList(DbName, xiwamaxtime).Tables[0];
                    Belrator_UserRightt userRightt = new Belrator_UserRightt();
                    userRightt.Belrator_UserRight = new List<Belrator_UserRight>();
                    userRightt.Belrator_UserRight.AddRange(this.SetGetList<Belrator_UserRight>(dt));
                    return userRightt;
                case "Belrator_Latitudee":
                    // On this edition-backed path, getPhoneInterfaceVersion picks a
                    // BasePhoneInterface for editionname. Its methods return a DataTable directly,
                    // so no Tables[0] is read. These cases pass xiwamaxnumber rather than
                    // xiwamaxtime.
                    BasePhoneInterface belrator_latitude = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = belrator_latitude.GetBelratorLatitudeCYList(DbName, xiwamaxnumber);
                    Belrator_Latitudee latitudee = new Belrator_Latitudee();
                    latitudee.Belrator_Latitude = new List<Belrator_Latitude>();
                    latitudee.Belrator_Latitude.AddRange(this.SetGetList<Belrator_Latitude>(dt));
                    return latitudee;
                case "EMPLOYEE":
                    // The interface is looked up again in every case that needs it. Nothing in
                    // this method keeps it between cases or calls.
                    BasePhoneInterface employee = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = employee.GetEmployeeCYList(DbName, xiwamaxnumber);
                    eMPLOYEEes employeees = new eMPLOYEEes();
                    employeees.Employee = new List<Employee>();
                    employeees.Employee.AddRange(this.SetGetList<Employee>(dt));
                    return employeees;
                case "STOCK":
                    BasePhoneInterface st_ock = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = st_ock.GetStockCYList(DbName, xiwamaxnumber);
                    Stocks stocks = new Stocks();
                    stocks.stock = new List<Stock>();
                    stocks.stock.AddRange(this.SetGetList<Stock>(dt));
                    return stocks;
                case "BTYPE":
                    BasePhoneInterface bt_ype = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = bt_ype.GetBTypeCYList(DbName, xiwamaxnumber);
                    Btypes btypes = new Btypes();
                    btypes.btype = new List<BType>();
                    btypes.btype.AddRange(this.SetGetList<BType>(dt));
                    return btypes;
                case "PTYPE":
                    BasePhoneInterface pt_ype = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = pt_ype.GetPTypeCYList(DbName, xiwamaxnumber);
                    PTypes ptypes = new PTypes();
                    ptypes.PType = new List<PType>();
                    ptypes.PType.AddRange(this.SetGetList<PType>(dt));
                    return ptypes;
                case "DEPARTMENT":
                    BasePhoneInterface department = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = department.GetDepartmentCYList(DbName, xiwamaxnumber);
                    dEPARTMENTs dptype = new dEPARTMENTs();
                    dptype.Department = new List<Department>();
                    dptype.Department.AddRange(this.SetGetList<Department>(dt));
                    return dptype;
                case "Belrator_Units":
                    // Although it sits among the edition-backed cases, this case uses
                    // RalmevelBtype with xiwamaxtime and reads Tables[0].
                    dt = new RalmevelBtype().GetBelratorUnitsCYList(DbName, xiwamaxtime).Tables[0];
                    unitts units = new unitts();
                    units.Units = new List<Belrator_Units>();
                    units.Units.AddRange(this.SetGetList<Belrator_Units>(dt));
                    return units;
                case "ATYPE":
                    BasePhoneInterface atype = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = atype.GetATypeCYList(DbName, xiwamaxnumber);
                    Atypes atypes = new Atypes();
                    atypes.atype = new List<AType>();
                    atypes.atype.AddRange(this.SetGetList<AType>(dt));
                    return atypes;
                case "STYPE":
                    BasePhoneInterface stype = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = stype.GetSTypeCYList(DbName, xiwamaxnumber);
                    STypee stypee = new STypee();
                    stypee.SType = new List<SType>();
                    stypee.SType.AddRange(this.SetGetList<SType>(dt));
                    return stypee;
                case "PTypeUnit":
                    BasePhoneInterface ptypeUnit = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = ptypeUnit.GetPTypeUnitCYList(DbName, xiwamaxnumber);
                    PTypeUnitt ptypeUnitt = new PTypeUnitt();
                    ptypeUnitt.PTypeUnit = new List<PTypeUnit>();
                    ptypeUnitt.PTypeUnit.AddRange(this.SetGetList<PTypeUnit>(dt));
                    return ptypeUnitt;
                case "PTypeBarCode":
                    BasePhoneInterface ptypeBarCode = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = ptypeBarCode.GetPTypeBarCodeCYList(DbName, xiwamaxnumber);
                    PTypeBarCodee ptypeBarCodee = new PTypeBarCodee();
                    ptypeBarCodee.PTypeBarCode = new List<PTypeBarCode>();
                    ptypeBarCodee.PTypeBarCode.AddRange(this.SetGetList<PTypeBarCode>(dt));
                    return ptypeBarCodee;
                case "Fei_Yong":
                    BasePhoneInterface feiyong = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = feiyong.GetFeiYongCYList(DbName, xiwamaxnumber);
                    friyong fei_yong = new friyong();
                    fei_yong.FeiYong = new List<Feiyong>();
                    fei_yong.FeiYong.AddRange(this.SetGetList<Feiyong>(dt));
                    return fei_yong;
                case "sysdata":
                    // Same holder as "belrator_sysdata", but filled from RalmevelBtype using
                    // xiwamaxnumber instead of xiwamaxtime.
                    dt = new RalmevelBtype().GetBelratorSysdataCYList(DbName, xiwamaxnumber).Tables[0];
                    sysdata syssata = new sysdata();
                    syssata.belrator_sysdata = new List<Belrator_SysData>();
                    syssata.belrator_sysdata.AddRange(this.SetGetList<Belrator_SysData>(dt));
                    return syssata;
                case "goodsstocks":
                    // Here editionname both picks the interface and is passed as the second loader
                    // argument, so xiwamaxnumber is not used in this case. The same holds for
                    // "Belrator_Dealersusers" and the cases "404" to "407".
                    BasePhoneInterface goodsstocks = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = goodsstocks.GetGoodsstocksCYList(DbName, editionname);
                    goodsstockss goodsstock = new goodsstockss();
                    goodsstock.GoodsStocks = new List<GoodsStocks>();
                    goodsstock.GoodsStocks.AddRange(this.SetGetList<GoodsStocks>(dt));
                    return goodsstock;
                case "Belrator_Dealersusers":
                    BasePhoneInterface dealersUsers = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = dealersUsers.GetCYListDealers(DbName, editionname);
                    Belrator_DealersUserr dealersUserr = new Belrator_DealersUserr();
                    dealersUserr.Belrator_DealersUser = new List<Belrator_DealersUser>();
                    dealersUserr.Belrator_DealersUser.AddRange(this.SetGetList<Belrator_DealersUser>(dt));
                    return dealersUserr;
                case "Belrator_Dealersuserlimit":
                    // The Dealers user-limit, system-data and right cases return to RalmevelBtype
                    // with xiwamaxtime and Tables[0], each through a differently named method.
                    dt = new RalmevelBtype().BelratorDealersUserlimitGetCYList(DbName, xiwamaxtime).Tables[0];
                    Belrator_DealersUserlimitt dealersUserlimitt = new Belrator_DealersUserlimitt();
                    dealersUserlimitt.Belrator_DealersUserlimit = new List<Belrator_DealersUserlimit>();
                    dealersUserlimitt.Belrator_DealersUserlimit.AddRange(this.SetGetList<Belrator_DealersUserlimit>(dt));
                    return dealersUserlimitt;
                case "Dealerssysdata":
                    dt = new RalmevelBtype().GetBelrator_DealersSysdataListDealers(DbName, xiwamaxtime).Tables[0];
                    Dealerssysdata Dealerssysday = new Dealerssysdata();
                    Dealerssysday.belrator_Dealerssysdata = new List<Belrator_DealersSysData>();
                    Dealerssysday.belrator_Dealerssysdata.AddRange(this.SetGetList<Belrator_DealersSysData>(dt));
                    return Dealerssysday;
                case "ralmevel_Dprightt":
                    dt = new RalmevelBtype().BelratorDealersPRightGetCYList(DbName, xiwamaxtime).Tables[0];
                    ralmevel_Dprightt Dprightt = new ralmevel_Dprightt();
                    Dprightt.Belrator_DealersPRight = new List<Belrator_DealersPRight>();
                    Dprightt.Belrator_DealersPRight.AddRange(this.SetGetList<Belrator_DealersPRight>(dt));
                    return Dprightt;
                case "ralmevel_Dealersarightt":
                    dt = new RalmevelBtype().BelratorDealersARightDealers(DbName, xiwamaxtime).Tables[0];
                    ralmevel_Dealersarightt Dealersarightt = new ralmevel_Dealersarightt();
                    Dealersarightt.Belrator_DealersARight = new List<Belrator_DealersARight>();
                    Dealersarightt.Belrator_DealersARight.AddRange(this.SetGetList<Belrator_DealersARight>(dt));
                    return Dealersarightt;
                case "ralmevel_Dealerssrightt":
                    dt = new RalmevelBtype().Belrator_DealersSRightDealers(DbName, xiwamaxtime).Tables[0];
                    ralmevel_Dealerssrightt Dealerssrightt = new ralmevel_Dealerssrightt();
                    Dealerssrightt.Belrator_DealersSRight = new List<Belrator_DealersSRight>();
                    Dealerssrightt.Belrator_DealersSRight.AddRange(this.SetGetList<Belrator_DealersSRight>(dt));
                    return Dealerssrightt;
                case "Belrator_VipCardTypee":
                    BasePhoneInterface VipCardType = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = VipCardType.GetBelratorVipCardTypeCYList(DbName, xiwamaxnumber);
                    Belrator_VipCardTypee CardTypee = new Belrator_VipCardTypee();
                    CardTypee.Belrator_VipCardType = new List<Belrator_VipCardType>();
                    // SetGetList is called here without the this. prefix. It names the same member
                    // the earlier cases reach through this.
                    CardTypee.Belrator_VipCardType.AddRange(SetGetList<Belrator_VipCardType>(dt));
                    return CardTypee;
                case "Belrator_VipCardInfoo":
                    BasePhoneInterface VipCardInfo = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = VipCardInfo.GetBelratorVipCardInfoCYList(DbName, xiwamaxnumber);
                    Belrator_VipCardInfoo CardInfo = new Belrator_VipCardInfoo();
                    CardInfo.Belrator_VipCardInfo = new List<Belrator_VipCardInfo>();
                    CardInfo.Belrator_VipCardInfo.AddRange(SetGetList<Belrator_VipCardInfo>(dt));
                    return CardInfo;
                case "404"://Belrator_Size
                    // The numeric labels are compared as strings, so the caller must send the text
                    // "404". Table is a string, so only text values reach this switch.
                    BasePhoneInterface VipSize = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = VipSize.GetSIZECYList(DbName, editionname);
                    Sizee sizee = new Sizee();
                    sizee.SIZE = new List<SIZE>();
                    sizee.SIZE.AddRange(SetGetList<SIZE>(dt));
                    return sizee;
                case "405":
                    BasePhoneInterface color = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = color.GetColorCYList(DbName, editionname);
                    Colorr colorr = new Colorr();
                    colorr.Color = new List<Color>();
                    colorr.Color.AddRange(SetGetList<Color>(dt));
                    return colorr;
                case "406":
                    BasePhoneInterface sizeGroup = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = sizeGroup.GetSizeGroupCYList(DbName, editionname);
                    sizegroupp sizegroupps = new sizegroupp();
                    sizegroupps.sizegroup = new List<SizeGroup>();
                    sizegroupps.sizegroup.AddRange(SetGetList<SizeGroup>(dt));
                    return sizegroupps;
                case "407":
                    BasePhoneInterface sizeGoupRelation = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    dt = sizeGoupRelation.GetSizeGroupRelationCYList(DbName, editionname);
                    SizeGroupRelationn sizegrouplelt = new SizeGroupRelationn();
                    sizegrouplelt.SizeGroupRelation = new List<SizeGroupRelation>();
                    sizegrouplelt.SizeGroupRelation.AddRange(SetGetList<SizeGroupRelation>(dt));
                    return sizegrouplelt;
                default:
                    break;

            }

            // Reached only when no case matched, including when Table is null. dt is still the
            // empty DataTable created at the top, so the caller gets a DataTable instead of a
            // holder and must check the runtime type.
            return dt;
        }
    }
}
