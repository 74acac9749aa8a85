// Native stand-in for the host's post-processing engine: BSTRs, COM-style lists, the region
// catalog and the result file reader (see engine.h).
#include "engine.h"
#include <cmath>
#include <fstream>
#include <sstream>

BSTR makeBstr(const std::string& utf8)
{
  std::u16string text;
  for (size_t i = 0; i < utf8.size();)
  {
    unsigned char c = utf8[i];
    uint32_t code = c;
    int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
    if (extra) code = c & (0x3F >> extra);
    for (int k = 1; k <= extra && i + k < utf8.size(); k++) code = (code << 6) | (utf8[i + k] & 0x3F);
    i += extra + 1;
    if (code >= 0x10000)
    {
      text += char16_t(0xD800 + ((code - 0x10000) >> 10));
      text += char16_t(0xDC00 + ((code - 0x10000) & 0x3FF));
    }
    else
      text += char16_t(code);
  }
  auto* block = static_cast<char*>(malloc(4 + 2 * text.size() + 2));
  uint32_t length = uint32_t(2 * text.size());
  memcpy(block, &length, 4);
  memcpy(block + 4, text.c_str(), 2 * text.size() + 2);
  return reinterpret_cast<BSTR>(block + 4);
}

std::string fromBstr(const char16_t* text)
{
  std::string utf8;
  for (; text && *text; text++)
  {
    uint32_t code = *text;
    if (code >= 0xD800 && code < 0xDC00 && text[1])
      code = 0x10000 + ((code - 0xD800) << 10) + (*++text - 0xDC00);
    if (code < 0x80)
      utf8 += char(code);
    else if (code < 0x800)
      utf8 += {char(0xC0 | (code >> 6)), char(0x80 | (code & 0x3F))};
    else if (code < 0x10000)
      utf8 += {char(0xE0 | (code >> 12)), char(0x80 | ((code >> 6) & 0x3F)), char(0x80 | (code & 0x3F))};
    else
      utf8 += {char(0xF0 | (code >> 18)), char(0x80 | ((code >> 12) & 0x3F)), char(0x80 | ((code >> 6) & 0x3F)),
               char(0x80 | (code & 0x3F))};
  }
  return utf8;
}

namespace
{
struct Guid
{
  uint32_t data1;
  uint16_t data2, data3;
  uint8_t data4[8];
};

// IUnknown and IListCpp (the Guid attribute of the managed interface).
const Guid knownInterfaces[] = {{0x00000000, 0x0000, 0x0000, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}},
                                {0x6B1D3C2E, 0x4F0A, 0x4E57, {0x9C, 0x1B, 0x2A, 0x7D, 0x5E, 0x8F, 0x9A, 0x31}}};

uint32_t addRef(NativeList* list) { return ++list->references; }

uint32_t release(NativeList* list)
{
  int left = --list->references;
  if (left == 0) delete list;
  return left;
}

int32_t queryInterface(NativeList* list, const Guid* iid, void** object)
{
  for (const auto& known : knownInterfaces)
    if (memcmp(&known, iid, sizeof(Guid)) == 0)
    {
      addRef(list);
      *object = list;
      return 0;
    }
  *object = nullptr;
  return int32_t(0x80004002);  // E_NOINTERFACE
}

int count(NativeList* list) { return int(list->missing.size()); }

const void* item(NativeList* list, int index)
{
  if (index < 0 || size_t(index) >= list->missing.size() || list->missing[index]) return nullptr;
  if (list->isText) return list->texts[index].c_str();
  return list->bytes.data() + size_t(index) * list->elementSize;
}

const void* const listTable[] = {(void*)queryInterface, (void*)addRef, (void*)release, (void*)count, (void*)item};
}

NativeList::NativeList() : vtable(listTable) {}

NativeList* makeOptionalList(const std::vector<double>& values, const std::vector<char>& missing)
{
  NativeList* list = makeList(values);
  list->missing = missing;
  return list;
}

NativeList* makeTextList(const std::vector<std::string>& texts)
{
  auto* list = new NativeList();
  list->isText = true;
  list->texts.assign(texts.begin(), texts.end());
  list->missing.assign(texts.size(), 0);
  return list;
}

NativeList* makeTextPairList(const std::vector<std::pair<std::string, std::string>>& pairs)
{
  auto* list = new NativeList();
  std::vector<const char*> pointers;
  for (const auto& pair : pairs)
  {
    list->texts.push_back(pair.first);
    pointers.push_back(list->texts.back().c_str());
    list->texts.push_back(pair.second);
    pointers.push_back(list->texts.back().c_str());
  }
  list->elementSize = 2 * sizeof(const char*);
  list->bytes.resize(pointers.size() * sizeof(const char*));
  if (!pointers.empty()) memcpy(list->bytes.data(), pointers.data(), list->bytes.size());
  list->missing.assign(pairs.size(), 0);
  return list;
}

void Mesh::addNode(const Node& node)
{
  auto found = index.find(node.id);
  if (found != index.end())
    nodes[found->second] = node;
  else
  {
    index[node.id] = nodes.size();
    nodes.push_back(node);
  }
}

const Node* Mesh::node(uint32_t id) const
{
  auto found = index.find(id);
  return found == index.end() ? nullptr : &nodes[found->second];
}

bool Catalog::path(const std::vector<uint32_t>& refIds, std::vector<uint32_t>& nodeIds, std::string& missing) const
{
  nodeIds.clear();
  for (uint32_t refId : refIds)
  {
    auto region = regions.find(refId);
    if (region == regions.end())
    {
      missing = "Region " + std::to_string(refId) + " is not in the region catalog";
      return false;
    }
    for (size_t i = 0; i < region->second.size(); i++)
      if (!(i == 0 && !nodeIds.empty() && nodeIds.back() == region->second[0]))
        nodeIds.push_back(region->second[i]);
  }
  return true;
}

double distance(const Node& a, const Node& b) { return std::sqrt(std::pow(a.x - b.x, 2) + std::pow(a.y - b.y, 2) + std::pow(a.z - b.z, 2)); }

const ResultRecord* ResultFile::find(int set, const std::string& type) const
{
  for (const auto& record : results)
    if (record.set == set && record.type == type) return &record;
  return nullptr;
}

bool ResultFile::value(const ResultRecord& record, uint32_t node, double& value) const
{
  auto found = index.find(node);
  if (found == index.end()) return false;
  value = record.values[found->second];
  return true;
}

bool readResultFile(const std::string& path, ResultFile& file, std::string& error)
{
  file = ResultFile();
  std::ifstream in(path);
  if (!in)
  {
    error = "Cannot open result file '" + path + "'";
    return false;
  }
  std::string line;
  for (int number = 1; std::getline(in, line); number++)
  {
    line = line.substr(0, line.find('#'));
    std::istringstream words(line);
    std::string keyword;
    if (!(words >> keyword)) continue;
    bool good = true;
    if (keyword == "node")
    {
      Node node;
      good = bool(words >> node.id >> node.body >> node.x >> node.y >> node.z);
      file.index[node.id] = file.nodes.size();
      file.nodes.push_back(node);
    }
    else if (keyword == "face")
    {
      Face face;
      good = bool(words >> face[0] >> face[1] >> face[2]);
      for (uint32_t id : face) good = good && file.index.count(id);
      file.faces.push_back(face);
    }
    else if (keyword == "set")
    {
      SetRecord set;
      good = bool(words >> set.set >> set.step >> set.substep >> set.time);
      file.sets.push_back(set);
    }
    else if (keyword == "result")
    {
      ResultRecord record;
      good = bool(words >> record.set >> record.type);
      double value;
      while (words >> value) record.values.push_back(value);
      good = good && words.eof() && record.values.size() == file.nodes.size();
      file.results.push_back(record);
    }
    else
      good = false;
    if (good && !keyword.empty() && keyword != "result" && !(words >> std::ws).eof()) good = false;
    if (!good)
    {
      error = "Cannot read result file '" + path + "': line " + std::to_string(number) + " is not a valid record";
      return false;
    }
  }
  return true;
}

EXPORT Catalog* CreateRegionCatalog_Interop() { return new Catalog(); }

EXPORT void DeleteRegionCatalog_Interop(Catalog* catalog) { delete catalog; }

EXPORT void AddRegion_Interop(Catalog* catalog, uint32_t refId, const uint32_t* nodeIds, int count)
{
  catalog->regions[refId] = std::vector<uint32_t>(nodeIds, nodeIds + count);
}
